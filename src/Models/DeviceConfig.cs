namespace JalmeRio.Models;

/// <summary>
/// The gauge the app is set up for (Brand and Model from the settings) and, once one is read,
/// what the gauge says of itself.
/// </summary>
public record DeviceConfig(string Brand, string Model, string Serial = "", string Unit = "");
