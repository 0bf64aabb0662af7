// Stand-in for the platform's Bluetooth LE stack: it "finds" two simulated gauges, a force gauge and
// a torque tester, and links the app to one over an in-memory stream.
using JalmeRio.Services.Connections;

namespace JalmeRio.Gauge;

public sealed class SimulatedBluetoothLe : IBluetoothLe
{
	private readonly Dictionary<BluetoothDevice, SimulatedGauge> _gauges = new()
	{
		[new BluetoothDevice("BT-G0001", "Garmetor DFS G0001")] = new SimulatedGauge("Garmetor", "DFS", "G0001"),
		[new BluetoothDevice("BT-E0001", "Ediron TT E0001")] = new SimulatedGauge("Ediron", "TT", "E0001")
	};
	private readonly List<CancellationTokenSource> _links = new();

	public SimulatedBluetoothLe()
	{
		foreach (var gauge in _gauges.Values)
			gauge.RunTests(5);
	}

	public Task<IReadOnlyList<BluetoothDevice>> ScanAsync(CancellationToken cancellationToken = default) =>
		Task.FromResult<IReadOnlyList<BluetoothDevice>>(_gauges.Keys.ToList());

	public Task<Stream> ConnectAsync(string id, CancellationToken cancellationToken = default)
	{
		var gauge = _gauges.First(g => g.Key.Id == id).Value;
		var (app, device) = DuplexStream.CreatePair();
		var link = new CancellationTokenSource();
		lock (_links)
			_links.Add(link);
		_ = gauge.ServeAsync(device, link.Token).ContinueWith(_ => device.Dispose());
		return Task.FromResult<Stream>(app);
	}

	/// <summary>Ends every open link, as when the gauges are switched off.</summary>
	public void DropLinks()
	{
		lock (_links)
		{
			foreach (var link in _links)
				link.Cancel();
			_links.Clear();
		}
	}
}
