using System.Globalization;
using CommunityToolkit.Maui.Storage;
using System.Text;
using JalmeRio.ViewModels.Records;

namespace JalmeRio.ImportExport.Services;

/// <summary>
/// The readings as CSV: a header line, then one line a reading, in the invariant culture.
/// </summary>
public static class CsvExportService
{
	public static string ToCsv(IEnumerable<ReadingRecord> readings)
	{
		var csv = new StringBuilder("Number,Value,Unit,Time,Result\r\n");
		foreach (var r in readings)
			csv.Append(CultureInfo.InvariantCulture, $"{r.Number},{r.Value:F2},{r.Unit},{r.Time:yyyy-MM-dd HH:mm:ss},{r.Result}\r\n");
		return csv.ToString();
	}

	/// <summary>Saves the readings as a CSV file, named after the page, where the user chooses.</summary>
	public static async Task<FileSaverResult> SaveAsync(string filePrefix, IEnumerable<ReadingRecord> readings)
	{
		using var csv = new MemoryStream(Encoding.UTF8.GetBytes(ToCsv(readings)));
		return await FileSaver.Default.SaveAsync($"{filePrefix}_data_{DateTime.Now:yyyyMMdd_HHmmss}.csv", csv);
	}
}
