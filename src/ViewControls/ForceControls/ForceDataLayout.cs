namespace JalmeRio.ViewControls.ForceControls;

/// <summary>The force data page's content: the statistics beside the chart of the readings.</summary>
public class ForceDataLayout : ReadingsLayout
{
	public ForceDataLayout() : base(new ForceStatsControls(), false)
	{
		var grid = new Grid { ColumnDefinitions = { new(GridLength.Star), new(GridLength.Star) } };
		grid.Add(StatsView, 0, 0);
		grid.Add(Chart, 1, 0);
		Content = grid;
	}
}
