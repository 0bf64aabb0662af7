namespace JalmeRio.ViewModels.Records;

/// <summary>
/// One reading of the gauge: its value, its unit and when it was taken; on a data page also its
/// number in the list and its result against the limits.
/// </summary>
public record ReadingRecord(double Value, string Unit, DateTime Time)
{
	public int Number { get; set; }

	public string Result { get; set; } = "";
}
