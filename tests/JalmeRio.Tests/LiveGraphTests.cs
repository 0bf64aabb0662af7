/*
 * Drives the live graph page with the simulated force gauge streaming. Each test starts connected,
 * with the graph just cleared and about a second of readings on it, and Dispose leaves for
 * Settings and disconnects. The assertions read the LiveGraphViewModel from App.Services directly,
 * while the tests tap buttons on the page.
 */
using System.Globalization;
using JalmeRio.Host;
using JalmeRio.ImportExport.Services;
using JalmeRio.Services.Connections;
using JalmeRio.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace JalmeRio.Tests;

[Collection("app")]
public sealed class LiveGraphTests : IDisposable
{
	private readonly AppFixture _app;
	private readonly LiveGraphViewModel _live = App.Services!.GetRequiredService<LiveGraphViewModel>();

	/// <summary>The simulated force gauge connected, on the live graph page for a second.</summary>
	public LiveGraphTests(AppFixture app)
	{
		_app = app;
		var gauge = Task.Run(() => Connection.ScanAsync(false)).Result.Single(d => d.Name.StartsWith("Garmetor"));
		Task.Run(() => Connection.ConnectAsync(gauge)).Wait();
		app.Navigate("LiveGraphPage");
		// Delete clears what earlier tests left, and the following second of settling is the
		// stream that the bounds of 3 to 15 readings below rely on.
		app.Tap("DeleteButton");
		app.Settle(1000);
	}

	private static ConnectionService Connection => App.Services!.GetRequiredService<ConnectionService>();

	public void Dispose()
	{
		_app.Navigate("SettingsPage");
		Connection.Disconnect();
	}

	[Fact]
	public void ReadingsStreamWhileThePageIsShownAndStopWhenItIsLeft()
	{
		Assert.InRange(_live.LiveReadings.Count, 3, 15);
		Assert.Contains($"{_live.Max!.Value:F2} N", TextScreen.Render(_app.Page));

		_app.Navigate("AboutPage");
		// Read after leaving the page; the 500 ms of settling must change neither value.
		var count = _live.LiveReadings.Count;
		var elapsed = _live.ElapsedTime;
		_app.Settle(500);

		Assert.Equal(count, _live.LiveReadings.Count);
		Assert.Equal(elapsed, _live.ElapsedTime);
	}

	[Fact]
	public void MaxAndRateAreOverTheStreamedReadings()
	{
		// A second more, so that the wait for the first reading weighs less in the rate.
		_app.Settle(1000);
		Assert.Equal(_live.LiveReadings.Max(r => r.Value), _live.Max!.Value);
		// DataRate is the count divided by the elapsed seconds, compared to one decimal place; for
		// example, 10 readings in 1.25 s give 8.0.
		Assert.Equal(_live.LiveReadings.Count / _live.ElapsedTime.TotalSeconds, _live.DataRate, 1);
		Assert.InRange(_live.DataRate, 5, 15);
	}

	[Fact]
	public async Task AddMaxPutsTheMaxOnForceDataAndCopyMaxCopiesIt()
	{
		var forceData = App.Services!.GetRequiredService<ForceDataViewModel>();
		forceData.Readings.Clear();
		var max = _live.Max!.Value;
		_app.Tap("AddMaxButton");
		Assert.Equal(max, Assert.Single(forceData.Readings).Value);

		// Max is read again because readings go on streaming during the first tap.
		max = _live.Max!.Value;
		_app.Tap("CopyMaxButton");
		Assert.Equal($"{max.ToString("F2", CultureInfo.InvariantCulture)} N", await Clipboard.Default.GetTextAsync());
	}

	[Fact]
	public async Task CopyDataCopiesTheReadingsAndDeleteClearsTheGraph()
	{
		var copied = CsvExportService.ToCsv(_live.LiveReadings);
		_app.Tap("CopyButton");
		Assert.Equal(copied, await Clipboard.Default.GetTextAsync());

		_app.Tap("DeleteButton");
		// The check is fewer than 5 rather than none, because readings go on arriving after the
		// delete.
		Assert.True(_live.LiveReadings.Count < 5);
	}

	[Fact]
	public void ExportWritesTheCsvAndTheGraphImage()
	{
		var saved = Path.Combine(_app.DataFolder, "Saved");
		var before = Directory.Exists(saved) ? Directory.GetFiles(saved) : [];
		_app.Tap("ExportButton");
		_app.Tap("ExportDataCheckBox");
		_app.Tap("ExportGraphCheckBox");
		_app.Tap("PopupSaveButton");
		// Waits until both new files, the CSV and the PNG, are in the folder.
		_app.Settle(2000, () => Directory.GetFiles(saved).Except(before).Count() == 2);

		var files = Directory.GetFiles(saved).Except(before).Select(Path.GetFileName).ToList();
		Assert.Contains(files, f => f!.StartsWith("live_data") && f.EndsWith(".csv"));
		Assert.Contains(files, f => f!.StartsWith("live_graph") && f.EndsWith(".png"));
	}
}
