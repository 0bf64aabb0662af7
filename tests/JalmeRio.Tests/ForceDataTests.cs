/*
 * Drives the force data page of the shared app. The constructor navigates to the page and empties
 * its readings, and Dispose disconnects, so each test starts on an empty page with no gauge. Tests
 * that need a gauge connect the simulated force gauge themselves; the others check what the page
 * does without one.
 */
using JalmeRio.Host;
using JalmeRio.Services.Connections;
using JalmeRio.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace JalmeRio.Tests;

[Collection("app")]
public sealed class ForceDataTests : IDisposable
{
	private readonly AppFixture _app;

	public ForceDataTests(AppFixture app)
	{
		_app = app;
		app.Navigate("ForceDataPage");
		ViewModel.Readings.Clear();
	}

	private ForceDataViewModel ViewModel => (ForceDataViewModel)_app.Page.BindingContext;

	private static ConnectionService Connection => App.Services!.GetRequiredService<ConnectionService>();

	private void ConnectForceGauge()
	{
		// Task.Run starts the scan and connect without the test thread's UI synchronization
		// context, which runs only inside Settle; waiting on them here with Result or Wait
		// therefore does not block their continuations.
		var gauge = Task.Run(() => Connection.ScanAsync(false)).Result.Single(d => d.Name.StartsWith("Garmetor"));
		Task.Run(() => Connection.ConnectAsync(gauge)).Wait();
	}

	public void Dispose() => Connection.Disconnect();

	[Fact]
	public void GetDisplayedValueAddsTheGaugesReading()
	{
		ConnectForceGauge();
		_app.Tap("PrintButton");
		_app.Settle(2000, () => ViewModel.Readings.Count == 1);

		var reading = Assert.Single(ViewModel.Readings);
		Assert.Equal("N", reading.Unit);
		Assert.Contains($"Chart: Readings [{reading.Value:F2}]", TextScreen.Render(_app.Page));
	}

	[Fact]
	public void WithoutAGaugeTheButtonsSaySo()
	{
		// Each button's toast is seen on its own, once the one before it has gone.
		foreach (var button in new[] { "PrintButton", "DownloadButton" })
		{
			_app.Settle(4000, () => !TextScreen.Render(_app.Page).Contains("~ toast"));
			_app.Tap(button);
			Assert.Contains("~ toast: No gauge is connected ~", TextScreen.Render(_app.Page));
		}
		Assert.Empty(ViewModel.Readings);
	}

	[Fact]
	public void ExportPopupSavesWhatIsTickedAndCloses()
	{
		ConnectForceGauge();
		_app.Tap("PrintButton");
		_app.Settle(2000, () => ViewModel.Readings.Count == 1);
		_app.Tap("ExportButton");
		// Save stays disabled until something to export is ticked.
		Assert.Contains("[PopupSaveButton: Save] (disabled)", TextScreen.Render(_app.Page));

		_app.Tap("ExportDataCheckBox");
		var saved = Path.Combine(_app.DataFolder, "Saved");
		// Files that were already in the folder are left out, so only this export is counted; when
		// the folder does not exist yet, the list is empty.
		var before = Directory.Exists(saved) ? Directory.GetFiles(saved) : [];
		_app.Tap("PopupSaveButton");
		_app.Settle(2000, () => Directory.GetFiles(saved).Except(before).Any());

		Assert.EndsWith(".csv", Assert.Single(Directory.GetFiles(saved).Except(before)));
		Assert.DoesNotContain("PopupSaveButton", TextScreen.Render(_app.Page));
	}
}
