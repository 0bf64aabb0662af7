/*
 * Keeps the settings page open when the back button is pressed, and shows a translated alert when
 * the connection state changes to false.
 */
namespace JalmeRio.Views;

using JalmeRio.Interfaces;
using JalmeRio.Services;

public partial class SettingsPage : ContentPage
{
    private readonly IConnectionStateService _connectionState;
    private readonly IUiService _ui;

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so the page is not popped.
        return true;
    }

    private async void OnConnectionStateChanged(object? sender, bool e)
    {
        // A true state raises no alert; only false does.
        if (e)
            return;
        await _ui.DisplayAlertAsync(TranslateService.GetTranslation("connection_lost"),
            TranslateService.GetTranslation("lost_message"), TranslateService.GetTranslation("ok"));
    }
}
