namespace JalmeRio.Models;

/// <summary>
/// The gauge the app is set up for: Brand and Model from the settings.
/// </summary>
public record DeviceConfig(string Brand, string Model);
