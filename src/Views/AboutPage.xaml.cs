using JalmeRio.Services;
using JalmeRio.ViewModels;

using Syncfusion.Maui.Buttons;


namespace JalmeRio.Views;

public partial class AboutPage : ContentPage, IDisposable
{
    private readonly AboutViewModel _abViewModel;
    private bool _disposed;

    public AboutPage(AboutViewModel aboutViewModel)
    {
        InitializeComponent();

        SetupNavBarMenuButtons();

        _abViewModel = aboutViewModel;
        BindingContext = _abViewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The handler is added on each appearing and removed on disappearing, so view-model
        // actions reach the page only while it is shown.
        _abViewModel.PageAction += AbViewModelPageAction;
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () =>
        {
            UpdateAppMode();
        });
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () => 
        {
            // The nav bar is toggled only in portrait.
            if (!_abViewModel.IsLandscape)
            {
                _abViewModel.ToggleNavBar();
            }
            
            AppVersion.Text = _abViewModel.VersionInfo;
            CopyrightLabel.Text = _abViewModel.CopyrightInfo;
            GeneralService.PopPrevious();
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _abViewModel.PageAction -= AbViewModelPageAction;
    }

    private void UpdateAppMode()
    {
        // Force mode shows the force and live-graph buttons and hides torque; otherwise the
        // reverse.
        if (_abViewModel.ForceModeEnabled)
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
    /// Only action code 0 is handled; other codes are ignored.
    /// </summary>
    private void AbViewModelPageAction(int act, object[] args)
    {
        // 0-Toast Notification
        if (act == 0)
            ToastNotify(args);
    }

    private void ToastNotify(object[] args)
    {
        if (args != null && args.Length >= 3)
        {
            // A toast is queued only if the first three args are a string, an int and an int in
            // that order; otherwise nothing is shown.
            if (args[0] is string message && args[1] is int duration && args[2] is int offset)
                AboutToast.EnqueueToast(message, duration, offset);
        }
    }

    // IDisposable implementation
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeat Dispose calls do nothing. Disposing also disposes the binding
        // context when it implements IDisposable, so the page ends the view model's lifetime.
        if (disposing && !_disposed)
        {
            _abViewModel.PageAction -= AbViewModelPageAction;
            (BindingContext as IDisposable)?.Dispose();
            _disposed = true;
        }
    }
}
