/*
 * Drives the torque data page with the simulated Ediron tester over Bluetooth, plus rule tests of
 * statistics, limit classification and CSV export. The constructor switches to the Ediron brand,
 * connects, opens the page, clears readings and turns limits off; Dispose disconnects, restores
 * Garmetor and leaves for Settings. The tester keeps sending peaks, so the assertions compare
 * against readings taken at the moment they are read.
 */
using JalmeRio.Host;
using JalmeRio.ImportExport.Services;
using JalmeRio.Services;
using JalmeRio.Services.Connections;
using JalmeRio.ViewModels;
using JalmeRio.ViewModels.Records;
using JalmeRio.Views;
using Microsoft.Extensions.DependencyInjection;

namespace JalmeRio.Tests;

[Collection("app")]
public sealed class TorqueDataTests : IDisposable
{
	private readonly AppFixture _app;

	/// <summary>Torque mode, the simulated torque tester connected over Bluetooth, on the torque data page.</summary>
	public TorqueDataTests(AppFixture app)
	{
		_app = app;
		// An Ediron brand puts the app in torque mode, which the torque data page needs.
		App.Services!.GetRequiredService<SettingsViewModel>().SelectedBrand = "Ediron";
		var connection = App.Services!.GetRequiredService<ConnectionService>();
		var tester = Task.Run(() => connection.ScanAsync(false)).Result.Single(d => d.Name.StartsWith("Ediron"));
		Task.Run(() => connection.ConnectAsync(tester)).Wait();
		app.Navigate("TorqueDataPage");
		ViewModel.Readings.Clear();
		// Limits are turned off so that limits saved by an earlier test do not change results or
		// counts.
		ViewModel.ApplyLimits(false, 0, 0);
	}

	private void Download()
	{
		_app.Tap("DownloadButton");
		// Waits up to 3 s, until the view model is no longer busy.
		_app.Settle(3000, () => !ViewModel.IsBusy);
	}

	private TorqueDataViewModel ViewModel => (TorqueDataViewModel)_app.Page.BindingContext;

	public void Dispose()
	{
		App.Services!.GetRequiredService<ConnectionService>().Disconnect();
		App.Services!.GetRequiredService<SettingsViewModel>().SelectedBrand = "Garmetor";
		_app.Navigate("SettingsPage");
	}

	[Fact]
	public void EachFinishedTestBecomesAReadingWhileThePageIsShown()
	{
		Assert.IsType<TorqueDataPage>(_app.Page);
		_app.Settle(6000, () => ViewModel.Readings.Count > 0);

		Assert.NotEmpty(ViewModel.Readings);
		Assert.Contains($"{ViewModel.Readings[0].Value:F2}", TextScreen.Render(_app.Page));
	}

	[Fact]
	public void DownloadAddsTheMemoryAndShowsItsFigures()
	{
		var client = App.Services!.GetRequiredService<ConnectionService>().Client!;
		// Read straight from the client, outside the UI context, so that it can be compared with
		// what the download adds.
		var memory = Task.Run(() => client.GetMemoryAsync()).Result;
		Download();

		var values = ViewModel.Readings.Select(r => r.Value).ToList();
		// The tester goes on sending peaks, heard before and after the download: the memory is among them.
		string Joined(IEnumerable<double> list) => $";{string.Join(";", list.Select(v => v.ToString("F2")))};";
		// The semicolons at both ends stop a partial match: ";1.50;" is not found in
		// ";11.50;2.00;".
		Assert.Contains(Joined(memory.Select(r => r.Value)), Joined(values));
		var text = TextScreen.Render(_app.Page);
		Assert.Contains($"{values.Average():F2} Nm", text);
		Assert.Contains($"{values.Max():F2} Nm", text);
	}

	[Fact]
	public void TheLayoutOfATurnedWindowShowsTheGridHeadersAndTheReadings()
	{
		Download();
		// Rebuilt after each resize, because peaks keep arriving: a header, then one line per
		// reading with its value in invariant two-decimal form.
		string Expected() => "ReadingsGrid: No. | Value (Nm) | Result" + string.Concat(ViewModel.Readings.Select(r =>
			$"\n  {r.Number} | {r.Value.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)} | {r.Result}"));
		var shown = new List<(string Expected, string Text)>();
		// Portrait first, then back to the landscape size that the other tests expect.
		foreach (var size in new[] { "size 600 1000", "size 1110 810" })
		{
			TextScreen.Command(_app.Page, size);
			_app.Settle();
			shown.Add((Expected(), TextScreen.Render(_app.Page)));
		}

		Assert.All(shown, s => Assert.Contains(s.Expected, s.Text));
	}

	[Fact]
	public void LimitsGiveTheCountsAndAreSaved()
	{
		Download();
		// Distinct, as two peaks may be equal: at least one is above the upper limit and one below the lower.
		var values = ViewModel.Readings.Select(r => r.Value).Distinct().Order().ToList();
		// The second-lowest and second-highest distinct values: for 1, 2, 3 and 4 the limits are 2
		// and 3, so 1 is under, 4 is over, and 2 and 3 pass.
		var (lower, upper) = (values[1], values[^2]);

		TextScreen.Enter(TextScreen.Find(_app.Page, "UpperLimitEntry"), upper.ToString(System.Globalization.CultureInfo.InvariantCulture));
		TextScreen.Enter(TextScreen.Find(_app.Page, "LowerLimitEntry"), lower.ToString(System.Globalization.CultureInfo.InvariantCulture));
		_app.Tap("EnableLimitsSwitch");

		// Read again: the tester goes on sending peaks.
		var readings = ViewModel.Readings.Select(r => r.Value).ToList();
		// Both limits are inclusive, as in Classify, so values equal to a limit pass.
		Assert.Equal((readings.Count(v => v >= lower && v <= upper), readings.Count(v => v > upper), readings.Count(v => v < lower)),
			(ViewModel.Stats.Passed, ViewModel.Stats.Over, ViewModel.Stats.Under));
		Assert.Equal((true, upper, lower), (Preferences.Get("EnableLimits", false), Preferences.Get("UpperLimit", 0.0), Preferences.Get("LowerLimit", 0.0)));
	}

	[Fact]
	public void AnEmptyLimitEntryIsZero()
	{
		TextScreen.Enter(TextScreen.Find(_app.Page, "UpperLimitEntry"), "5");
		Assert.Equal(5, ViewModel.Limits.UpperLimit);
		// Clearing the entry sets the limit back to 0; it does not keep the 5.
		TextScreen.Enter(TextScreen.Find(_app.Page, "UpperLimitEntry"), "");

		Assert.Equal(0, ViewModel.Limits.UpperLimit);
	}

	[Fact]
	public void ExportWritesTheCsvAndTheChartImage()
	{
		Download();
		_app.Tap("ExportButton");
		_app.Tap("ExportDataCheckBox");
		_app.Tap("ExportChartCheckBox");
		var saved = Path.Combine(_app.DataFolder, "Saved");
		var before = Directory.Exists(saved) ? Directory.GetFiles(saved) : [];
		// The CSV is taken before the tap, from the same readings the export writes.
		var exported = CsvExportService.ToCsv(ViewModel.Readings);
		_app.Tap("PopupSaveButton");
		_app.Settle(2000, () => Directory.GetFiles(saved).Except(before).Count() == 2);

		var files = Directory.GetFiles(saved).Except(before).ToList();
		Assert.Equal(exported, File.ReadAllText(Assert.Single(files, f => f.EndsWith(".csv"))));
		// These are the first four bytes of the PNG file signature.
		Assert.Equal([0x89, (byte)'P', (byte)'N', (byte)'G'], File.ReadAllBytes(Assert.Single(files, f => f.EndsWith(".png")))[..4]);
	}

	[Fact]
	public void AChartThatCannotBeSavedSaysSo()
	{
		Download();
		var saved = Path.Combine(_app.DataFolder, "Saved");
		if (Directory.Exists(saved))
			Directory.Delete(saved, true);
		// A file with the folder's name makes the save fail; finally deletes it so that later
		// exports can create the folder.
		File.WriteAllText(saved, "a file where the folder would be");
		try
		{
			_app.Tap("ExportButton");
			_app.Tap("ExportChartCheckBox");
			_app.Tap("PopupSaveButton");
			// Waits up to 10 s for the failure message.
			_app.Settle(10000, () => TextScreen.Render(_app.Page).Contains("The chart could not be saved"));

			var text = TextScreen.Render(_app.Page);
			Assert.Contains("The chart could not be saved", text);
			Assert.DoesNotContain("Chart saved", text);
		}
		finally
		{
			File.Delete(saved);
		}
	}

	[Fact]
	public async Task CopyPutsTheReadingsOnTheClipboardAndDeleteEmptiesThePage()
	{
		Download();
		// The tester goes on sending peaks, so the readings are taken as they are at the tap.
		var copied = CsvExportService.ToCsv(ViewModel.Readings);
		_app.Tap("CopyButton");
		Assert.Equal(copied, await Clipboard.Default.GetTextAsync());

		_app.Tap("DeleteButton");
		Assert.Empty(ViewModel.Readings);
		Assert.Contains("Chart: Readings []", TextScreen.Render(_app.Page));
	}
}

[Collection("app")]
public class ReadingRulesTests
{
	private static ReadingLimits Limits(bool enable, double upper, double lower)
	{
		var limits = new ReadingLimits();
		limits.Save(enable, upper, lower);
		return limits;
	}

	private static List<ReadingRecord> Readings(params double[] values) =>
		values.Select(v => new ReadingRecord(v, "Nm", DateTime.Now)).ToList();

	[Fact]
	public void StatisticsOfOneReadingEqualReadingsAndAZeroAverage()
	{
		var off = Limits(false, 0, 0);
		// For one reading, or for readings that are all equal, the spread figures are all zero.
		Assert.Equal(new ReadingStats(1, 4, 4, 4, 0, 0, 0, 0, 0), ReadingStatistics.Calculate(Readings(4), off));
		Assert.Equal(new ReadingStats(3, 2.5, 2.5, 2.5, 0, 0, 0, 0, 0), ReadingStatistics.Calculate(Readings(2.5, 2.5, 2.5), off));
		var zero = ReadingStatistics.Calculate(Readings(-1, 1), off);
		// For -1 and 1 the mean is 0; the squared deviations sum to 2, and dividing by n - 1 = 1
		// gives sqrt 2, so the deviation is the sample one. The coefficient is 0 instead of a
		// division by zero.
		Assert.Equal((0, Math.Sqrt(2), 0), (zero.Average, zero.StdDeviation, zero.CoefficientOfVariation));
		var spread = ReadingStatistics.Calculate(Readings(2, 4), off);
		// For 2 and 4: mean 3, squared deviations 1 + 1 over n - 1 = 1 give sqrt 2, and sqrt 2 / 3
		// × 100 ≈ 47.14 %.
		Assert.Equal((Math.Sqrt(2), Math.Sqrt(2) / 3 * 100), (spread.StdDeviation, spread.CoefficientOfVariation));
	}

	/// <summary>
	/// Limits are 5 and 2, both inclusive; 5.01 is over and 1.99 is under.
	/// </summary>
	[Theory]
	[InlineData(5.0, LimitResult.Pass)]
	[InlineData(2.0, LimitResult.Pass)]
	[InlineData(5.01, LimitResult.Over)]
	[InlineData(1.99, LimitResult.Under)]
	public void AReadingOnALimitPasses(double value, LimitResult expected) =>
		Assert.Equal(expected, ReadingStatistics.Classify(value, Limits(true, 5, 2)));

	[Fact]
	public void TheCsvHasAHeaderAndOneLineAReading()
	{
		var reading = new ReadingRecord(1.5, "Nm", new DateTime(2026, 12, 14, 8, 30, 5)) { Number = 1, Result = "Pass" };

		// CRLF line ends, the value with two decimals, and the time in year-month-day
		// hour:minute:second form.
		Assert.Equal("Number,Value,Unit,Time,Result\r\n1,1.50,Nm,2026-12-14 08:30:05,Pass\r\n", CsvExportService.ToCsv([reading]));
	}
}
