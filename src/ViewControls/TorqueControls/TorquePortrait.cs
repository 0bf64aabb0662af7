namespace JalmeRio.ViewControls.TorqueControls;

/// <summary>The statistics, the chart and the readings grid, one under another.</summary>
public class TorquePortrait : ReadingsLayout
{
	public TorquePortrait() : base(new TorqueStatsControls(), true)
	{
		Content = new ScrollView { Content = new VerticalStackLayout { StatsView, Chart, ReadingsGrid! } };
	}
}
