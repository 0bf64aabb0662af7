using System.IO.Ports;
using JalmeRio.Interfaces;
using JalmeRio.Models;
using JalmeRio.Services.Device;

namespace JalmeRio.Services.Connections;

/// <summary>
/// Finds gauges over USB serial or Bluetooth, and holds the link to the connected one.
/// </summary>
public class ConnectionService(IBluetoothLe? bluetooth) : IConnectionStateService
{
	public const int BaudRate = 115200;

	private static readonly TimeSpan PortWatchInterval = TimeSpan.FromSeconds(1);

	// One port is opened at a time, so a quick read of a gauge's information and a connect to the
	// same gauge never share its port.
	private readonly SemaphoreSlim _opening = new(1, 1);

	public GaugeClient? Client { get; private set; }

	public DeviceMatch? Device { get; private set; }

	public bool IsConnected => Client?.IsOpen == true;

	public event EventHandler<bool>? ConnectionStateChanged;

	public async Task<List<DeviceMatch>> ScanAsync(bool usb)
	{
		if (usb)
			return SerialPort.GetPortNames().Order().Select(port => new DeviceMatch(port, port, Path.GetFileName(port))).ToList();

		var devices = await Bluetooth.ScanAsync();
		return devices.Select(device => new DeviceMatch(device.Id, null, device.Name)).ToList();
	}

	/// <summary>Reads the device information of a gauge, over the open link if it is the connected one.</summary>
	public async Task<GaugeInfo> ReadInfoAsync(DeviceMatch device)
	{
		await _opening.WaitAsync();
		try
		{
			if (IsConnected && Device == device)
				return await Client!.GetInfoAsync();

			using var client = await OpenAsync(device);
			return await client.GetInfoAsync();
		}
		finally
		{
			_opening.Release();
		}
	}

	public async Task<GaugeInfo> ConnectAsync(DeviceMatch device)
	{
		await _opening.WaitAsync();
		try
		{
			Disconnect();
			var client = await OpenAsync(device);
			GaugeInfo info;
			try
			{
				info = await client.GetInfoAsync();
			}
			catch
			{
				client.Dispose();
				throw;
			}

			Client = client;
			Device = device;
			client.Closed += OnLinkClosed;
			ConnectionStateChanged?.Invoke(this, true);
			return info;
		}
		finally
		{
			_opening.Release();
		}
	}

	public void Disconnect()
	{
		if (Client == null)
			return;

		Client.Closed -= OnLinkClosed;
		Client.Dispose();
		Client = null;
		Device = null;
		ConnectionStateChanged?.Invoke(this, false);
	}

	private IBluetoothLe Bluetooth => bluetooth ?? throw new NotSupportedException("This platform has no Bluetooth LE.");

	private async Task<GaugeClient> OpenAsync(DeviceMatch device)
	{
		if (device.ComPort == null)
			return new GaugeClient(await Bluetooth.ConnectAsync(device.Id));

		var port = new SerialPort(device.ComPort, BaudRate) { NewLine = "\r\n" };
		port.Open();
		// A serial stream does not end when its device goes away (unplugged, switched off), so a
		// port that is a device file (not a name such as COM3) is watched, and closed when the file
		// is gone, which ends the link.
		if (File.Exists(device.ComPort))
		{
			var watch = new Timer(_ =>
			{
				if (!File.Exists(device.ComPort))
					port.Close();
			}, null, PortWatchInterval, PortWatchInterval);
			port.Disposed += (s, e) => watch.Dispose();
		}
		return new GaugeClient(port.BaseStream, port);
	}

	private void OnLinkClosed()
	{
		Client = null;
		Device = null;
		ConnectionStateChanged?.Invoke(this, false);
	}
}
