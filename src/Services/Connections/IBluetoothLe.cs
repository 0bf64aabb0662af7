namespace JalmeRio.Services.Connections;

/// <summary>A gauge found by a Bluetooth LE scan.</summary>
public record BluetoothDevice(string Id, string Name);

/// <summary>
/// The platform's Bluetooth LE stack, as far as the gauge link needs it: finding the gauges that
/// offer the serial-over-BLE service, and opening that service as a byte stream.
/// </summary>
public interface IBluetoothLe
{
	/// <summary>The platform's implementation, set by the platform before the app starts.</summary>
	static IBluetoothLe? Platform { get; set; }

	Task<IReadOnlyList<BluetoothDevice>> ScanAsync(CancellationToken cancellationToken = default);

	Task<Stream> ConnectAsync(string id, CancellationToken cancellationToken = default);
}
