using System.ComponentModel;
using System.Globalization;
using JalmeRio.Resources.Strings;

namespace JalmeRio.Services;

/// <summary>
/// Gives the translated text of a key in the current language; a change of language notifies every
/// binding made by TranslateService.
/// </summary>
public class LocalizationService : INotifyPropertyChanged
{
	public static LocalizationService Instance { get; } = new();

	public event PropertyChangedEventHandler? PropertyChanged;

	public string this[string key] => AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;

	public void SetCulture(CultureInfo culture)
	{
		AppResources.Culture = culture;
		CultureInfo.CurrentUICulture = culture;
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
	}
}
