namespace JalmeRio.ViewControls.TorqueControls;

/// <summary>The statistics beside the chart and the readings grid.</summary>
public class TorqueLandscape : ReadingsLayout
{
	public TorqueLandscape() : base(new TorqueStatsControls(), true)
	{
		var grid = new Grid { ColumnDefinitions = { new(GridLength.Star), new(GridLength.Star) } };
		grid.Add(StatsView, 0, 0);
		grid.Add(new ScrollView { Content = new VerticalStackLayout { Chart, ReadingsGrid! } }, 1, 0);
		Content = grid;
	}
}
