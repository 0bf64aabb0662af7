/*
 * Hosts a live chart layout inside the page and routes view-model events to it while the page is
 * visible. OnAppearing subscribes the layout and the page to the view model's ContentAction and
 * PageAction events, shows the live data view and starts streaming. OnDisappearing stops streaming
 * and unsubscribes, so the two must stay paired. PageAction either opens the export popup or
 * queues a toast, and the popup's checkboxes decide whether Save is enabled.
 */
using JalmeRio.Enums;
using JalmeRio.Services.Connections;
using JalmeRio.Resources.Strings;
using JalmeRio.ViewControls.LiveControls;
using JalmeRio.ViewControls;
using JalmeRio.ViewModels;

namespace JalmeRio.Views
{
  public partial class LiveGraphPage : ContentPage, IDisposable
  {
    private readonly LiveGraphViewModel _lgViewModel;
    private readonly LiveGraphLayout _layout = new();

    public LiveGraphPage(LiveGraphViewModel liveGraphViewModel)
    {
      InitializeComponent();
      _lgViewModel = liveGraphViewModel;
      BindingContext = _lgViewModel;
      // The single layout created with the field receives every ContentAction for the page's
      // lifetime.
      LiveDataContent.Content = _layout;
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      // Removed again in OnDisappearing; without that, each return to the page would add another
      // handler and every action would run more than once.
      _lgViewModel.ContentAction += _layout.SendAction;
      _lgViewModel.PageAction += LgViewModelPageAction;
      _layout.SendAction(LiveGraphViewModel.ShowLiveDataAction, null);
      // The gauge streams only while the page is shown.
      _ = _lgViewModel.StartLiveAsync();
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
      base.OnNavigatedTo(args);
      // Runs 50 ms later on the UI thread, and the nav bar is toggled only in portrait.
      Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), () =>
      {
        if (!_lgViewModel.IsLandscape)
          _lgViewModel.ToggleNavBar();
        Services.GeneralService.PopPrevious();
      });
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      _lgViewModel.StopLive();
      _lgViewModel.ContentAction -= _layout.SendAction;
      _lgViewModel.PageAction -= LgViewModelPageAction;
    }

    private void LgViewModelPageAction(int act, object[] args)
    {
      if (act == LiveGraphViewModel.DisplayPopupAction)
      {
        // Called before showing the popup so Save matches the checkboxes, which both start
        // unchecked after a save or cancel, leaving Save disabled.
        EnableSave();
        LivePopup.IsVisible = true;
        LivePopup.InputTransparent = false;
      }
      else if (args.Length >= 3 && args[0] is string message && args[1] is int duration && args[2] is int delay)
      {
        // Any other action is a toast request with message, duration and delay; if there are fewer
        // than three args or the types differ, the action is ignored.
        LiveToast.EnqueueToast(message, duration, delay);
      }
    }

    private void ExportDataCheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e) => EnableSave();

    private void ExportGraphCheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e) => EnableSave();

    /// <summary>Save is enabled only while at least one export option is ticked.</summary>
    private void EnableSave() =>
      PopupSaveButton.IsEnabled = ExportDataCheckBox.IsChecked == true || ExportGraphCheckBox.IsChecked == true;

    private async void PopupSaveButton_Clicked(object sender, EventArgs e)
    {
      if (ExportDataCheckBox.IsChecked == true)
        await _lgViewModel.SaveDataAsync();

      if (ExportGraphCheckBox.IsChecked == true)
      {
        // A failed chart save shows an error toast instead of escaping this async void handler.
        try
        {
          await _layout.SaveChart();
          LiveToast.EnqueueToast(AppResources.tst_chart_saved, 3000, 500);
        }
        catch (Exception)
        {
          LiveToast.EnqueueToast(AppResources.err_saving_chart, 3000, 500);
        }
      }
      // Reuses the cancel handler to clear both checkboxes and hide the popup after saving.
      PopupCancelButton_Clicked(sender, e);
    }

    private void PopupCancelButton_Clicked(object sender, EventArgs e)
    {
      ExportDataCheckBox.IsChecked = false;
      ExportGraphCheckBox.IsChecked = false;
      PopupSaveButton.IsEnabled = false;
      LivePopup.IsVisible = false;
      // With InputTransparent set, touches pass through the hidden popup to the page beneath.
      LivePopup.InputTransparent = true;
    }

    public void Dispose()
    {
      // The view model is disposed only while it is still the binding context.
      if (BindingContext is LiveGraphViewModel vm)
      {
        vm.Dispose();
      }
      GC.SuppressFinalize(this);
    }
  }
}
