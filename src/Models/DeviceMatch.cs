namespace JalmeRio.Models;

/// <summary>
/// A gauge found by a scan: a USB serial port (ComPort is its path) or a Bluetooth device (no
/// ComPort).
/// </summary>
public record DeviceMatch(string Id, string? ComPort, string Name)
{
	public override string ToString() => Name;
}
