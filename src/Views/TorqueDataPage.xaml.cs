/*
 * Shows torque data through one of two orientation-specific layouts, forwarding the view model's
 * content actions to whichever layout is shown and handling its page actions: toasts, the export
 * popup and layout refreshes. On appearing, the page subscribes to the view model events and picks
 * a layout, then after 50 ms starts the window handler, refreshes device content and starts
 * listening. Arriving by navigation, it recalculates stats after a similar delay and reapplies
 * theme and language content only on first show or when a change flag is set. Disappearing sends a
 * final chart update, stops listening and the window handler, and unsubscribes.
 */
using Microsoft.Extensions.Logging;
using CommunityToolkit.Maui.Storage;
using JalmeRio.Resources.Strings;
using JalmeRio.ViewControls;
using JalmeRio.ViewControls.TorqueControls;
using JalmeRio.ViewModels;

namespace JalmeRio.Views;

public partial class TorqueDataPage : ContentPage, IDisposable
{
	private readonly TorqueDataViewModel _tdViewModel;
	private readonly ILogger<TorqueDataPage> _logger;

	/// <summary>
	/// At most one of these is held at a time, because SetLayout nulls the layout for the other
	/// orientation.
	/// </summary>
	private TorquePortrait _portraitLayout;
	private TorqueLandscape _landscapeLayout;

	/// <summary>
	/// Stays false until the first navigation callback finishes, so device, theme and language
	/// content are all applied on the first show.
	/// </summary>
	private bool _init = false;
	private bool _disposed = false;

	public TorqueDataPage(TorqueDataViewModel torqueDataViewModel, ILogger<TorqueDataPage> logger)
	{
		InitializeComponent();
		_tdViewModel = torqueDataViewModel;
		_logger = logger;
		BindingContext = _tdViewModel;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		_tdViewModel.ContentAction += TdViewModelContentAction;
		_tdViewModel.PageAction += TdViewModelPageAction;

		SetLayout(false);

		// Runs on the dispatcher 50 ms after OnAppearing returns, not inside it.
		Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), async () =>
		{
			_tdViewModel.StartWindowHandler();
			// Each flag is cleared before its update, so a later appearance repeats the work only
			// if the flag is set again.
			if (!_init || _tdViewModel.DeviceChanged) { _tdViewModel.DeviceChanged = false; _tdViewModel.UpdateDeviceContent(); }
			_tdViewModel.StartListening();
		});
	}

	protected override void OnNavigatedTo(NavigatedToEventArgs args)
	{
		base.OnNavigatedTo(args);
		Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), () =>
		{
			_tdViewModel.CalculateStats(true);
			if (!_init || _tdViewModel.ThemeChanged)
			{
				_tdViewModel.ThemeChanged = false;
				SetThemeContent();
			}
			if (!_init || _tdViewModel.LanguageChanged)
			{
				_tdViewModel.LanguageChanged = false;
				SetLanguageContent();
			}
			// Page content is sent after any theme and language content.
			TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetPageContent);
			// The nav bar is toggled only in portrait.
			if (!_tdViewModel.IsLandscape) { _tdViewModel.ToggleNavBar(); }
			_init = true;
			Services.GeneralService.PopPrevious();
		});
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();
		// Sends UpdateChartData with argument 0 while the layout is still subscribed.
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.UpdateChartData, [0]);

		// StopListening runs on the thread pool and is not awaited, so the handler stops and
		// events are unsubscribed without waiting for it.
		_ = Task.Run(async () => { _tdViewModel.StopListening(); });

		_tdViewModel.StopWindowHandler();
		_tdViewModel.ContentAction -= TdViewModelContentAction;
		_tdViewModel.PageAction -= TdViewModelPageAction;
		_tdViewModel.IsBusy = false;
	}

	/// <summary>
	/// Gives the page only the layout for the current orientation and drops the other one, so it is
	/// rebuilt on the next switch. With reInit set, the labels, colours, chart, page content and
	/// data grid are pushed again into the newly shown layout.
	/// </summary>
	private void SetLayout(bool reInit)
	{
		if (_tdViewModel.IsLandscape)
		{
			_portraitLayout = null!;
			// The ??= reuses a layout that is still held. A RefreshLayout in the same orientation
			// keeps the existing instance and only re-pushes content when reInit is set.
			_landscapeLayout ??= new TorqueLandscape();
			TorqueDataContent.Content = _landscapeLayout;
		}
		else
		{
			_landscapeLayout = null!;
			_portraitLayout ??= new TorquePortrait();
			TorqueDataContent.Content = _portraitLayout;
		}
		
		if (reInit)
		{
			SetThemeContent();
			SetLanguageContent();
			TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetPageContent);
			RefreshDataGrid();
		}
	}

	/// <summary>The unit labels and the colours of the shown layout, which follow the theme.</summary>
	private void SetThemeContent()
	{
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetUnitLabels);
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetTorqueContentView);
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetTargetLineColour,
			_tdViewModel.TorqueLimits.EnableLimits ? [Colors.Black] : [(Color)Application.Current.Resources["LabelText"]]);
	}

	/// <summary>The chart's texts and labels of the shown layout, which follow the language.</summary>
	private void SetLanguageContent()
	{
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetChartContentView);
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.SetChartLabels);
	}

	private void RefreshDataGrid()
	{
		// UpdateChartData is sent twice, first with argument 1 and then with argument 2.
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.UpdateChartData, [1]);
		TdViewModelContentAction((int)TorqueDataViewModel.ContentActions.UpdateChartData, [2]);
	}

	private void TdViewModelPageAction(int act, object[] args = null!)
	{
		// Unknown action codes are ignored. DisplayPopup recomputes the save button from the
		// checkboxes before the popup becomes visible and takes input.
		switch (act)
		{
			case (int)TorqueDataViewModel.PageActions.DisplayToast:
				ToastNotify(args);
				break;
			case (int)TorqueDataViewModel.PageActions.DisplayPopup:
				EnableSave();
				TorquePopup.IsVisible = true;
				TorquePopup.InputTransparent = false;
				break;
			case (int)TorqueDataViewModel.PageActions.RefreshLayout:
				SetLayout(true);
				break;
		}
	}

	private void TdViewModelContentAction(int act, object[] args = null!)
	{
		try
		{
			// If the layout for the current orientation is null, the action is dropped. Exceptions
			// from a layout are logged with their message and not rethrown.
			if (_tdViewModel.IsLandscape) { _landscapeLayout?.SendAction(act, args); }
			else { _portraitLayout?.SendAction(act, args); }
		}
		catch (Exception ex) { LogTorqueDataPageError(ex.Message); }
	}

	private void ToastNotify(object[] args)
	{
		// A toast needs at least three arguments of type string, int and int, read as message,
		// duration and delay. Anything else shows nothing.
		if (args != null && args.Length >= 3 && args[0] is string message && args[1] is int duration && args[2] is int delay)
		{
			TorqueToast.EnqueueToast(message, duration, delay);
		}
	}

	private void ExportDataCheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
	{
		EnableSave();
	}

	private void ExportChartCheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
	{
		EnableSave();
	}

	private void PopupCancelButton_Clicked(object sender, EventArgs e)
	{
		ResetPopup();
	}

	private void EnableSave()
	{
		// IsChecked is nullable, and null counts as unchecked. Save is enabled when at least one
		// box is checked.
		if ((ExportDataCheckBox.IsChecked.HasValue && ExportDataCheckBox.IsChecked.Value) ||
			(ExportChartCheckBox.IsChecked.HasValue && ExportChartCheckBox.IsChecked.Value))
		{
			PopupSaveButton.IsEnabled = true;
		}
		else
		{
			PopupSaveButton.IsEnabled = false;
		}
	}

	private void ResetPopup()
	{
		ExportDataCheckBox.IsChecked = false;
		ExportChartCheckBox.IsChecked = false;
		PopupSaveButton.IsEnabled = false;
		TorquePopup.IsVisible = false;
		TorquePopup.InputTransparent = true;
	}

	private async void PopupSaveButton_Clicked(object sender, EventArgs e)
	{
		// Data is saved and awaited before the chart save starts.
		if (ExportDataCheckBox.IsChecked.HasValue)
		{
			if (ExportDataCheckBox.IsChecked.Value)
			{
				await _tdViewModel.SaveDataAsync();
			}
		}

		if (ExportChartCheckBox.IsChecked.HasValue)
		{
			if (ExportChartCheckBox.IsChecked.Value)
			{
				try
				{
					// Saved by the shown layout itself, so that a failure reaches the catch below
					// and the success toast appears only for a saved chart.
					await (_tdViewModel.IsLandscape ? _landscapeLayout.SaveChart() : _portraitLayout.SaveChart());
					// Shown with a duration of 3000 and a delay of 500 under ToastNotify's
					// argument order.
					ToastNotify([AppResources.tst_chart_saved, 3000, 500]);
				}
				catch (Exception ex)
				{
					LogTorqueDataPageError(ex.Message);
					ToastNotify([AppResources.err_saving_chart, 3000, 500]);
				}
			}
		}
		// Runs after both saves whether or not the chart save failed, clearing both boxes and
		// hiding the popup.
		ResetPopup();
	}

	[LoggerMessage(Level = LogLevel.Error, Message = "Torque Data Page Error: {Message}")]
	private partial void LogTorqueDataPageError(string Message);

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		// The _disposed guard makes repeat calls do nothing. The view model is disposed only if it
		// implements IDisposable.
		if (disposing && !_disposed)
		{
			_tdViewModel.ContentAction -= TdViewModelContentAction;
			(BindingContext as IDisposable)?.Dispose();
			_disposed = true;
		}
	}

}
