namespace JalmeRio.ViewControls.ConnectControls;

/// <summary>The scan-and-connect controls beside the device information.</summary>
public class ConnectLandscape : ConnectLayout
{
	public ConnectLandscape()
	{
		var grid = new Grid { ColumnDefinitions = { new(GridLength.Star), new(GridLength.Star) } };
		grid.Add(Scan, 0, 0);
		grid.Add(InfoPanel, 1, 0);
		Content = grid;
	}
}
