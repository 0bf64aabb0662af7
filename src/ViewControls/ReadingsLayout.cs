using CommunityToolkit.Maui.Storage;
using JalmeRio.Resources.Strings;
using JalmeRio.ViewModels;
using JalmeRio.ViewModels.Records;
using Syncfusion.Maui.Charts;
using Syncfusion.Maui.DataGrid;

namespace JalmeRio.ViewControls;

/// <summary>
/// A data page's content: its statistics controls, a chart of the readings with the limit lines
/// and, where the page has one, a grid of the readings with their results. It shows what the
/// page's view model asks for through SendAction.
/// </summary>
public abstract class ReadingsLayout : ContentView
{
	private readonly ColumnSeries _series = new() { XBindingPath = nameof(ReadingRecord.Number), YBindingPath = nameof(ReadingRecord.Value) };
	private readonly HorizontalLineAnnotation _upperLine = new();
	private readonly HorizontalLineAnnotation _lowerLine = new();
	private readonly NumericalAxis _valueAxis = new();
	private readonly CategoryAxis _numberAxis = new();
	private readonly DataGridTextColumn _valueColumn = new() { MappingName = nameof(ReadingRecord.Value), Format = "F2" };
	private readonly DataGridTextColumn _numberColumn = new() { MappingName = nameof(ReadingRecord.Number) };
	private readonly DataGridTextColumn _resultColumn = new() { MappingName = nameof(ReadingRecord.Result) };
	private readonly IStatsControls _stats;

	protected ReadingsLayout(View stats, bool withGrid)
	{
		StatsView = stats;
		// The stats view must implement IStatsControls, or this cast throws.
		_stats = (IStatsControls)stats;
		// The chart is always built; the grid only when withGrid is set, so ReadingsGrid stays
		// null otherwise and every use checks it.
		Chart = new SfCartesianChart { HeightRequest = 300, XAxes = { _numberAxis }, YAxes = { _valueAxis }, Series = { _series }, Annotations = { _upperLine, _lowerLine } };
		if (withGrid)
		{
			ReadingsGrid = new SfDataGrid { Columns = { _numberColumn, _valueColumn, _resultColumn } };
			ReadingsGrid.SetDynamicResource(StyleProperty, "sfDataGrid");
		}
	}

	protected View StatsView { get; }

	protected SfCartesianChart Chart { get; }

	protected SfDataGrid? ReadingsGrid { get; }

	private DataViewModel? ViewModel => BindingContext as DataViewModel;

	public void SendAction(int act, object[]? args)
	{
		// Actions are ignored until the binding context is a DataViewModel.
		if (ViewModel is not { } vm)
			return;

		switch ((DataViewModel.ContentActions)act)
		{
			case DataViewModel.ContentActions.SetUnitLabels:
				// Axis title and column header share one text, e.g. unit "N" gives "<value> (N)".
				_valueAxis.Title.Text = _valueColumn.HeaderText = $"{AppResources.value} ({vm.Unit})";
				break;
			case DataViewModel.ContentActions.SetTorqueContentView:
				_series.Fill = new SolidColorBrush((Color)Application.Current!.Resources["PrimaryColor"]);
				break;
			case DataViewModel.ContentActions.SetTargetLineColour:
				// args[0] must be a Color; both limit lines get the same brush.
				_upperLine.Stroke = _lowerLine.Stroke = new SolidColorBrush((Color)args![0]);
				break;
			case DataViewModel.ContentActions.SetChartContentView:
				Chart.Title = AppResources.readings_chart;
				_upperLine.Text = AppResources.upper_limit;
				_lowerLine.Text = AppResources.lower_limit;
				break;
			case DataViewModel.ContentActions.SetChartLabels:
				_numberAxis.Title.Text = _numberColumn.HeaderText = AppResources.reading_number;
				_valueAxis.Title.Text = _valueColumn.HeaderText = $"{AppResources.value} ({vm.Unit})";
				_resultColumn.HeaderText = AppResources.result;
				break;
			case DataViewModel.ContentActions.SetPageContent:
				_stats.ShowStats();
				// The limit lines are shown or hidden together.
				_upperLine.IsVisible = _lowerLine.IsVisible = vm.Limits.EnableLimits;
				_upperLine.Y1 = vm.Limits.UpperLimit;
				_lowerLine.Y1 = vm.Limits.LowerLimit;
				break;
			case DataViewModel.ContentActions.UpdateChartData:
				// 0 lets go of the readings while the page is hidden, 1 draws the chart, 2 the grid.
				switch ((int)args![0])
				{
					case 0:
						_series.ItemsSource = null;
						if (ReadingsGrid != null)
							ReadingsGrid.ItemsSource = null;
						break;
					case 1:
						// ToList hands the chart a snapshot; later changes to Readings appear only
						// when this action runs again.
						_series.ItemsSource = vm.Readings.ToList();
						break;
					// Case 2 on a page without a grid, and any other number, does nothing.
					case 2 when ReadingsGrid != null:
						ReadingsGrid.ItemsSource = vm.Readings.ToList();
						break;
				}
				break;
			case DataViewModel.ContentActions.SaveChart:
				// Not awaited, so an exception from SaveChart, including a failed save, is not
				// observed here.
				_ = SaveChart();
				break;
		}
	}

	/// <summary>Saves the chart as an image where the user chooses; throws when it could not be saved.</summary>
	public async Task SaveChart()
	{
		using var image = await Chart.GetStreamAsync(ImageFileFormat.Png);
		// Named prefix_chart_yyyyMMdd_HHmmss.png in local time; throws if the binding context is
		// not a DataViewModel.
		var result = await FileSaver.Default.SaveAsync($"{ViewModel!.FilePrefix}_chart_{DateTime.Now:yyyyMMdd_HHmmss}.png", image);
		result.EnsureSuccess();
	}
}
