using JalmeRio.Enums;

namespace JalmeRio.ViewModels;

public record LanguageItem(string Code, string Name);

public partial class SettingsViewModel : BaseViewModel
{
	public SettingsViewModel() : base(NavigationTargets.SettingsPage)
	{
	}

	/// <summary>
	/// Refreshes parts of the page by index: 0 theme label, 1 brand list, 2 model list, 3 theme
	/// switch, 4 mode buttons.
	/// </summary>
	public new event Action<int[]>? ContentAction;

	public List<string> BrandList => App.DeviceModels.Keys.ToList();

	public List<string> ModelList => App.DeviceModels[SelectedBrand].ToList();

	public List<LanguageItem> LanguageList { get; } =
	[
		new("en", "English"),
		new("de", "Deutsch")
	];

	public string SelectedBrand
	{
		get => Preferences.Get("Brand", "Garmetor");
		set
		{
			if (value == null || value == SelectedBrand || !App.DeviceModels.ContainsKey(value))
				return;

			Preferences.Set("Brand", value);
			// A model that the new brand does not make falls back to the brand's first model.
			if (!App.DeviceModels[value].Contains(SelectedModel))
				Preferences.Set("Model", App.DeviceModels[value][0]);

			OnPropertyChanged();
			OnPropertyChanged(nameof(ModelList));
			OnPropertyChanged(nameof(SelectedModel));
			OnPropertyChanged(nameof(ForceModeEnabled));
			ContentAction?.Invoke([2, 4]);
			App.DeviceConfigChanged();
		}
	}

	public string SelectedModel
	{
		get => Preferences.Get("Model", "DFS");
		set
		{
			if (value == null || value == SelectedModel || !ModelList.Contains(value))
				return;

			Preferences.Set("Model", value);
			OnPropertyChanged();
			App.DeviceConfigChanged();
		}
	}

	/// <summary>An unknown saved language shows as the first one, English.</summary>
	public LanguageItem SelectedLanguage
	{
		get => LanguageList.FirstOrDefault(l => l.Code == Preferences.Get("Language", "en")) ?? LanguageList[0];
		set
		{
			if (value == null || value == SelectedLanguage)
				return;

			Preferences.Set("Language", value.Code);
			App.SetLocalization();
			OnPropertyChanged();
			ContentAction?.Invoke([0]);
		}
	}

	public void ApplyTheme(string theme)
	{
		Preferences.Set("Theme", theme);
		App.SetTheme();
		ContentAction?.Invoke([0]);
	}

	/// <summary>Fills the lists and the selections from the saved settings.</summary>
	public void UpdateControls()
	{
		ContentAction?.Invoke([1, 2, 3, 4]);
		OnPropertyChanged(nameof(SelectedBrand));
		OnPropertyChanged(nameof(SelectedModel));
		OnPropertyChanged(nameof(SelectedLanguage));
	}
}
