using CommunityToolkit.Maui.Storage;
using JalmeRio.Resources.Strings;
using JalmeRio.ViewModels;
using JalmeRio.ViewModels.Records;
using Syncfusion.Maui.Charts;

namespace JalmeRio.ViewControls.LiveControls;

/// <summary>The live graph page's content: the live figures beside the graph of the streamed readings.</summary>
public class LiveGraphLayout : ContentView
{
	private readonly LiveStatsControls _stats = new();
	private readonly LineSeries _series = new() { XBindingPath = nameof(ReadingRecord.Number), YBindingPath = nameof(ReadingRecord.Value) };
	private readonly SfCartesianChart _chart;

	public LiveGraphLayout()
	{
		_chart = new SfCartesianChart { XAxes = { new NumericalAxis() }, YAxes = { new NumericalAxis() }, Series = { _series } };
		var grid = new Grid { ColumnDefinitions = { new(GridLength.Star), new(new GridLength(2, GridUnitType.Star)) } };
		grid.Add(_stats, 0, 0);
		grid.Add(_chart, 1, 0);
		Content = grid;
	}

	private LiveGraphViewModel? ViewModel => BindingContext as LiveGraphViewModel;

	public void SendAction(int act, object[]? args)
	{
		if (act != LiveGraphViewModel.ShowLiveDataAction || ViewModel is not { } vm)
			return;
		_chart.Title = AppResources.live_graph;
		_series.Fill = new SolidColorBrush((Color)Application.Current!.Resources["PrimaryColor"]);
		_series.ItemsSource = vm.LiveReadings.ToList();
		_stats.ShowFigures(vm);
	}

	/// <summary>Saves the graph as an image where the user chooses; throws when it could not be saved.</summary>
	public async Task SaveChart()
	{
		using var image = await _chart.GetStreamAsync(ImageFileFormat.Png);
		var result = await FileSaver.Default.SaveAsync($"live_graph_{DateTime.Now:yyyyMMdd_HHmmss}.png", image);
		result.EnsureSuccess();
	}
}
