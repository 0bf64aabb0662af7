/*
 * Hosts either a portrait or a landscape connection layout and relays commands between
 * ConnectionViewModel and whichever layout is shown. The page listens to the view model's
 * ContentAction and PageAction events only while it is visible, and again detaches them on
 * disposal. Content actions go to the active layout's SendAction. Page actions show a toast,
 * rebuild the mode buttons or swap the layout. Work on appearing and navigation is deferred 50 ms
 * through the dispatcher, and _init plus the view model's DeviceChanged, ThemeChanged and
 * LanguageChanged flags decide which refresh steps run.
 */
using JalmeRio.ViewControls;
using JalmeRio.ViewControls.ConnectControls;
using JalmeRio.ViewModels;
using JalmeRio.Services;

namespace JalmeRio.Views
{
    public partial class ConnectionPage : ContentPage, IDisposable
    {
        /// <summary>
        /// Also set as BindingContext, so Dispose disposes it when it implements IDisposable.
        /// </summary>
        private readonly ConnectionViewModel _dcViewModel;
        private readonly Microsoft.Extensions.Logging.ILogger<ConnectionPage> _logger;
        /// <summary>
        /// After SetLayout only the layout for the current orientation is kept; the other is nulled
        /// and rebuilt when orientation returns.
        /// </summary>
        private ConnectPortrait? _portraitLayout;
        private ConnectLandscape? _landscapeLayout;
        /// <summary>
        /// Stays false until the first deferred navigation pass ends, so the first appearance runs
        /// mode and theme setup whatever the change flags say.
        /// </summary>
        private bool _init;
        private bool _disposed;

        public ConnectionPage(ConnectionViewModel deviceConnectionViewModel, Microsoft.Extensions.Logging.ILogger<ConnectionPage> logger)
        {
            InitializeComponent();

            _dcViewModel = deviceConnectionViewModel;
            _logger = logger;
            BindingContext = _dcViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removals in OnDisappearing, so repeated appearances never stack
            // duplicate handlers.
            _dcViewModel.ContentAction += DcViewModelContentAction;
            _dcViewModel.PageAction += DcViewModelPageAction;

            // With false the layout is only chosen and shown; texts and device content are not
            // refreshed here.
            SetLayout(false);

            Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () =>
            {
                _dcViewModel.StartWindowHandler();

                // Runs on first appearance or after a device change; clearing the flag makes later
                // appearances skip the mode rebuild.
                if (!_init || _dcViewModel.DeviceChanged)
                {
                    UpdateAppMode();
                    _dcViewModel.DeviceChanged = false;
                }
            });
        }

        protected override void OnNavigatedTo(NavigatedToEventArgs args)
        {
            base.OnNavigatedTo(args);

            Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () =>
            {
                // Radio button colours are reapplied only for the DFT model; the first colour array
                // entry is gray for Bluetooth and the primary colour for USB serial.
                if (!_init || _dcViewModel.ThemeChanged)
                {
                    _dcViewModel.ThemeChanged = false;

                    if (_dcViewModel.BluetoothChecked)
                    {
                        if (_dcViewModel.DeviceConfig?.Model == "DFT")
                            DcViewModelContentAction((int)ConnectionViewModel.ContentActions.RadioButtonColors, [Colors.Gray, (Color)Application.Current!.Resources["PrimaryColor"]]);
                    }

                    if (_dcViewModel.UsbSerialChecked)
                    {
                        if (_dcViewModel.DeviceConfig?.Model == "DFT")
                            DcViewModelContentAction((int)ConnectionViewModel.ContentActions.RadioButtonColors, [(Color)Application.Current!.Resources["PrimaryColor"], Colors.Gray]);
                    }
                }

                if (_dcViewModel.LanguageChanged)
                {
                    // In landscape LanguageChanged stays true, so the text refresh waits for a
                    // later navigation made in portrait.
                    if (!_dcViewModel.IsLandscape)
                    {
                        _dcViewModel.LanguageChanged = false;
                        DcViewModelContentAction((int)ConnectionViewModel.ContentActions.RefreshTexts, null);
                    }
                }

                // Tab icon colours and the navigation bar toggle apply only to the portrait
                // layout.
                if (!_dcViewModel.IsLandscape)
                {
                    DcViewModelContentAction((int)ConnectionViewModel.ContentActions.TabIconColors, null);
                    _dcViewModel.ToggleNavBar();
                }

                _dcViewModel.RefreshContent();

                _init = true;

                GeneralService.PopPrevious();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _dcViewModel.StopWindowHandler();
            _dcViewModel.ContentAction -= DcViewModelContentAction;
            _dcViewModel.PageAction -= DcViewModelPageAction;
        }

        /// <summary>
        /// Reloads the device config, then picks buttons: a ForceModeEnabled of true shows force
        /// data and live graph and hides torque data; false or null does the opposite.
        /// </summary>
        private void UpdateAppMode()
        {
            _dcViewModel.UpdateDeviceConfig();

            // Compared with true, so a null value takes the torque branch.
            if (_dcViewModel.ForceModeEnabled == true)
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

            _dcViewModel.UpdateDeviceContent();
        }

        /// <summary>
        /// Reuses an existing instance for the current orientation via ??=. With reInit, portrait
        /// also restores tab icon colours for the selected tab and refreshes texts before the
        /// device content update; landscape only updates device content.
        /// </summary>
        private void SetLayout(bool reInit)
        {
            if (_dcViewModel.IsLandscape)
            {
                _portraitLayout = null;

                _landscapeLayout ??= new ConnectLandscape();                
                ConnectionContent.Content = _landscapeLayout;

                if (reInit)
                    _dcViewModel.UpdateDeviceContent();
            }
            else
            {
                _landscapeLayout = null;

                _portraitLayout ??= new ConnectPortrait();
                ConnectionContent.Content = _portraitLayout;

                if (reInit)
                {
                    _portraitLayout?.SetTabIconColors(_portraitLayout.GetSelectedTabIndex());
                    DcViewModelContentAction((int)ConnectionViewModel.ContentActions.RefreshTexts, null);
                    _dcViewModel.UpdateDeviceContent();
                }
            }
        }

        /// <summary>
        /// Sends to the layout for the current orientation; if that layout has not been created
        /// yet, the action is dropped.
        /// </summary>
        private void DcViewModelContentAction(int act, object[]? args = null)
        {
            if (_dcViewModel.IsLandscape)
                _landscapeLayout?.SendAction(act, args);
            else
                _portraitLayout?.SendAction(act, args);
        }

        private void DcViewModelPageAction(int act, object[]? args = null)
        {
            // Code 0 shows a toast, 1 rebuilds the app mode, RefreshLayoutAction re-lays out with
            // reInit; any other code is ignored.
            switch (act)
            {
                case 0:
                    ToastNotify(args);
                    break;

                case 1:
                    UpdateAppMode();
                    break;

                case ConnectionViewModel.RefreshLayoutAction:
                    SetLayout(true);
                    break;
            }
        }

        private void ToastNotify(object[]? args)
        {
            // Arguments are ignored unless they hold, in order, a string message, an int duration
            // and an int delay.
            if (args != null && args.Length >= 3 && args[0] is string message && args[1] is int duration && args[2] is int delay)
            {
                ConnectToast.EnqueueToast(message, duration, delay);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches the view model handlers and disposes the binding context once; later calls do
        /// nothing because _disposed is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _dcViewModel.ContentAction -= DcViewModelContentAction;
                _dcViewModel.PageAction -= DcViewModelPageAction;

                (BindingContext as IDisposable)?.Dispose();

                _disposed = true;
            }
        }
    }
}
