using System.Globalization;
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
}
