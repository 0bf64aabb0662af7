namespace JalmeRio.ViewModels.Records;

/// <summary>
/// One reading of the gauge: its value, its unit and when it was taken.
/// </summary>
public record ReadingRecord(double Value, string Unit, DateTime Time);
