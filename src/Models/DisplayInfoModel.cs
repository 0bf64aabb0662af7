namespace JalmeRio.Models;

/// <summary>
/// The display and layout sizes App works out from the screen and the window.
/// </summary>
public static class DisplayInfoModel
{
	public static string Orientation { get; set; } = "Landscape";

	public static Dictionary<string, double> DisplayInfo { get; } = new();
}
