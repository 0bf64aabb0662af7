using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using JalmeRio.Enums;
using JalmeRio.ImportExport.Services;
using JalmeRio.Resources.Strings;
using JalmeRio.ViewModels.Records;

namespace JalmeRio.ViewModels;

/// <summary>
/// What every page's view model shares: the navigation bar, navigation, the window's orientation,
/// the busy state, the force or torque mode and the flags App's theme, language and device events
/// set for the page to act on when it is next shown.
/// </summary>
public partial class BaseViewModel : ObservableObject
{
	/// <summary>The page action that makes a page rebuild its layout for the other orientation.</summary>
	public const int RefreshLayoutAction = 2;

	private readonly NavigationTargets _page;
	private bool _wasLandscape;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(NavBarWidth))]
	private bool navBarVisible = true;

	[ObservableProperty]
	private bool isBusy;

	[ObservableProperty]
	private string busyStatus = "";

	public event Action<int, object[]>? PageAction;
	public event Action<int, object[]>? ContentAction;

	public BaseViewModel(NavigationTargets page)
	{
		_page = page;
		App.ThemeChanged += () => ThemeChanged = true;
		App.LanguageChanged += () => LanguageChanged = true;
		App.DeviceChanged += () => DeviceChanged = true;
	}

	public GridLength NavBarWidth => new(NavBarVisible ? 50 : 0);

	public bool IsLandscape
	{
		get
		{
			var window = Application.Current?.Windows.FirstOrDefault();
			return window == null || window.Width >= window.Height;
		}
	}

	/// <summary>A force gauge brand gives force mode; any other brand is a torque tester.</summary>
	public bool ForceModeEnabled => Preferences.Get("Brand", "Garmetor") == "Garmetor";

	public bool ThemeChanged { get; set; }
	public bool LanguageChanged { get; set; }
	public bool DeviceChanged { get; set; }

	public bool IsConnectionPageActive => _page == NavigationTargets.ConnectionPage;
	public bool IsForceDataPageActive => _page == NavigationTargets.ForceDataPage;
	public bool IsTorqueDataPageActive => _page == NavigationTargets.TorqueDataPage;
	public bool IsLiveGraphPageActive => _page == NavigationTargets.LiveGraphPage;
	public bool IsSettingsPageActive => _page == NavigationTargets.SettingsPage;
	public bool IsAboutPageActive => _page == NavigationTargets.AboutPage;

	[RelayCommand]
	public void ToggleNavBar() => NavBarVisible = !NavBarVisible;

	[RelayCommand]
	private async Task NavigationHandler(NavigationTargets target)
	{
		if (Shell.Current != null)
			await Shell.Current.GoToAsync($"//{target}");
	}

	public void StartWindowHandler()
	{
		_wasLandscape = IsLandscape;
		App.WindowSizeChanged -= OnWindowSizeChanged;
		App.WindowSizeChanged += OnWindowSizeChanged;
	}

	public void StopWindowHandler() => App.WindowSizeChanged -= OnWindowSizeChanged;

	private void OnWindowSizeChanged()
	{
		if (IsLandscape == _wasLandscape)
			return;

		_wasLandscape = IsLandscape;
		OnPropertyChanged(nameof(IsLandscape));
		SendPageAction(RefreshLayoutAction);
	}

	protected void SendPageAction(int act, params object[] args) => PageAction?.Invoke(act, args);

	protected void SendContentAction(int act, params object[] args) => ContentAction?.Invoke(act, args);

	/// <summary>Saves readings as a CSV file where the user chooses, and says where or that it failed.</summary>
	protected async Task SaveReadingsAsync(string filePrefix, IEnumerable<ReadingRecord> readings)
	{
		var result = await CsvExportService.SaveAsync(filePrefix, readings);
		Toast(result.IsSuccessful ? string.Format(AppResources.tst_data_saved, result.FilePath) : AppResources.err_saving_data);
	}

	/// <summary>Puts readings on the clipboard as CSV, or says there are none.</summary>
	protected async Task CopyReadingsAsync(IReadOnlyCollection<ReadingRecord> readings)
	{
		if (readings.Count == 0)
		{
			Toast(AppResources.tst_no_data);
			return;
		}
		await Clipboard.Default.SetTextAsync(CsvExportService.ToCsv(readings));
		Toast(AppResources.tst_copied);
	}

	/// <summary>Shows a toast on the page: the message, how long it stays and the delay before it.</summary>
	protected void Toast(string message, int duration = 3000, int delay = 0) => SendPageAction(0, message, duration, delay);
}
