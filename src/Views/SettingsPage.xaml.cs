/*
 * Code-behind for a MAUI settings page that binds to SettingsViewModel and refreshes its controls
 * when the view model raises ContentAction with a list of integer codes. Handlers are attached in
 * OnAppearing and detached in OnDisappearing. After navigation, a delayed dispatch toggles the nav
 * bar when not in landscape, loads the language list, updates the controls, refreshes the theme
 * label and calls GeneralService.PopPrevious.
 */
using Microsoft.Maui.Storage;
using JalmeRio.Resources.Strings;
using Syncfusion.Maui.Inputs;
using JalmeRio.Interfaces;
using JalmeRio.Services;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;

namespace JalmeRio.Views;

public partial class SettingsPage : ContentPage
{

    private readonly SettingsViewModel _stViewModel;

    public SettingsPage(SettingsViewModel settingsViewModel, IConnectionStateService connectionState, IUiService ui)
	{
        InitializeComponent();

        // Each language item must expose Code and Name: the combo displays Name and reports Code
        // as its selected value.
        LanguageCombo.SelectedValuePath = "Code";
        LanguageCombo.DisplayMemberPath = "Name";

		_stViewModel = settingsViewModel;
        _connectionState = connectionState;
        _ui = ui;
        BindingContext = _stViewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Paired with the removals in OnDisappearing, so the page stops handling events while
        // hidden and does not add the handlers twice when it reappears.
        _stViewModel.ContentAction += StViewModelContentAction;
        _connectionState.ConnectionStateChanged += OnConnectionStateChanged;

        // Waits 50 ms on the dispatcher before setting the mode button visibility.
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () =>
        {
            UpdateAppMode();
        });
    }

    protected override void OnDisappearing() 
    {
        base.OnDisappearing();

        _stViewModel.ContentAction -= StViewModelContentAction;
        _connectionState.ConnectionStateChanged -= OnConnectionStateChanged;
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () =>
        {
            if (!_stViewModel.IsLandscape)
            {
                _stViewModel.ToggleNavBar();
            }
            LanguageCombo.ItemsSource = _stViewModel.LanguageList;

            _stViewModel.UpdateControls();
            // Code 0 only sets the theme label from the switch's current state.
            StViewModelContentAction(new int[] { 0 });

            GeneralService.PopPrevious();
        });
    }

    void UpdateAppMode()
    {
        if (_stViewModel.ForceModeEnabled)
        {
            ForceDataButton.IsVisible = true;
            LiveGraphButton.IsVisible = true;
            TorqueDataButton.IsVisible = false;
        }
        else
        {
            ForceDataButton.IsVisible = false;
            LiveGraphButton.IsVisible = false;
            TorqueDataButton.IsVisible = true;
        }
    }

    /// <summary>
    /// Each code triggers one refresh, and unknown codes are ignored. For example, {3, 0} first
    /// sets the switch from the stored preference and then sets the label to match.
    /// </summary>
    private void StViewModelContentAction(int[] idxs)
    {
        foreach (int idx in idxs)
        {
            switch (idx)
            {
                case 0:
                    // A null IsOn counts as off, which shows the light-mode label.
                    if (ThemeSwitch.IsOn.GetValueOrDefault())
                    {
                        ThemeLabel.Text = AppResources.dark_mode;
                    }
                    else
                    {
                        ThemeLabel.Text = AppResources.light_mode;
                    }
                    break;
                case 1:
                    BrandCombo.ItemsSource = _stViewModel.BrandList;
                    break;
                case 2:
                    ModelCombo.ItemsSource = _stViewModel.ModelList;
                    break;
                case 3:
                    // A missing "Theme" preference defaults to "Light", which leaves the switch
                    // off. Any other stored value turns it on.
                    ThemeSwitch.IsOn = Preferences.Get("Theme", "Light") != "Light";
                    break;
                case 4:
                    UpdateAppMode();
                    break;
            }
        }
    }

    private void ThemeSwitch_StateChanged(object sender, SwitchStateChangedEventArgs e)
    {
        string theme = e.NewValue.GetValueOrDefault() ? "Dark" : "Light";
        // When case 3 sets the switch from the stored preference, the new theme equals the stored
        // one, so ApplyTemplate is not called again for the same theme.
        if (theme != Preferences.Get("Theme", "Light"))
        {
            _stViewModel.ApplyTheme(theme);
        }
    }
}
