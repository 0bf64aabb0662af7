namespace JalmeRio.Views;

using JalmeRio.Interfaces;
using JalmeRio.ViewModels;
using Syncfusion.Maui.DataGrid;

public partial class SettingsPage : ContentPage
{
    private readonly IConnectionStateService _connectionState;
    private readonly IUiService _ui;
    private SettingsViewModel _viewModel;

    public SettingsPage()
    {
        InitializeComponent();

        // The language combo's selected value is read from each item's Code and its text from
        // Name, so the items bound to it need both properties.
        LanguageCombo.SelectedValuePath = "Code";
        LanguageCombo.DisplayMemberPath = "Name";

        _connectionState = ServiceContainer.Instance.Get<IConnectionStateService>();
        _viewModel = ServiceContainer.Instance.Get<SettingsViewModel>();
        _ui = ServiceContainer.Instance.Get<IUiService>();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        TranslateControl.TranslateAllChildren(this);
        // The handler is added on every appearance and removed in OnDisappearing, so the page
        // never holds more than one subscription.
        _connectionState.ConnectionStateChanged += OnConnectionStateChanged;
        _viewModel.RefreshData();
        // The context is set only after RefreshData, so the bindings read the refreshed values.
        BindingContext = _viewModel;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _connectionState.ConnectionStateChanged -= OnConnectionStateChanged;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true swallows the hardware back button; the side menu is the way to leave this
        // page.
        return true;
    }

    private async void OnConnectionStateChanged(object? sender, bool e)
    {
        // Only a lost connection raises the alert; reconnecting is ignored.
        if (e)
            return;
        await _ui.DisplayAlertAsync(TranslateExtension.GetTranslation("connection_lost"),
            TranslateExtension.GetTranslation("lost_message"), TranslateExtension.GetTranslation("ok"));
    }

    /// <summary>
    ///     Handles the StateChanged event of the ThemeSwitch control to toggle between light and dark themes.
    /// </summary>
    /// <param name="sender">The source of the event, typically the SfSwitch control.</param>
    /// <param name="e">The event data containing the state change information.</param>
    private void ThemeSwitch_StateChanged(object? sender, Syncfusion.Maui.Buttons.SwitchStateChangedEventArgs e)
    {
        if (ThemeSwitch.State == Syncfusion.Maui.Buttons.SwitchState.On)
            Application.Current!.UserAppTheme = AppTheme.Dark;
        else
            Application.Current!.UserAppTheme = AppTheme.Light;
    }

}
