/*
 * Drives the connection page. It scans for gauges into DeviceMatches with the chosen connection
 * type, connects to or disconnects from the selected one, and reads gauge information. It changes
 * nothing on the page directly: it sends ContentActions values with arguments for the layout to
 * apply, namely the device info, whether the radio buttons are enabled, and the connect button's
 * text and colours. _deviceInfo keeps the last info shown, so UpdateDeviceContent can show it
 * again. The connection's state event runs that refresh on the UI thread.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using JalmeRio.Enums;
using JalmeRio.Models;
using JalmeRio.Resources.Strings;
using JalmeRio.Services.Connections;
using JalmeRio.Services.Device;

namespace JalmeRio.ViewModels;

public partial class ConnectionViewModel : BaseViewModel
{
	/// <summary>What the page's layout is asked to show.</summary>
	public enum ContentActions
	{
		/// <summary>
		/// The layout receives these as plain ints, so changing a value breaks its match.
		/// </summary>
		ShowDeviceInfo = 0,
		RadioButtonColors = 1,
		ConnectButton = 2,
		EnableRadioButtons = 3,
		RefreshTexts = 7,
		TabIconColors = 8
	}

	private readonly ConnectionService _connection;
	private GaugeInfo? _deviceInfo;

	[ObservableProperty]
	private DeviceMatch? selectedDevice;

	[ObservableProperty]
	private bool isConnectEnabled;

	public ConnectionViewModel(ConnectionService connection) : base(NavigationTargets.ConnectionPage)
	{
		_connection = connection;
		// USB is the default on first run, and the two flags start opposite, which
		// ConnectionTypeChanged needs to see a settled choice.
		UsbSerialChecked = Preferences.Get("IsUSBConnection", true);
		BluetoothChecked = !UsbSerialChecked;
		// The link can drop on its own, off the UI thread.
		_connection.ConnectionStateChanged += (s, connected) => Application.Current!.Dispatcher.Dispatch(() =>
		{
			// A dropped link clears the shown info before the page is refreshed.
			if (!connected)
				ResetDeviceInfo();
			UpdateDeviceContent();
		});
	}

	public ObservableCollection<DeviceMatch> DeviceMatches { get; } = new();

	public bool UsbSerialChecked { get; set; }

	public bool BluetoothChecked { get; set; }

	public DeviceConfig? DeviceConfig { get; private set; }

	/// <summary>Saves the chosen connection type and lists the gauges it finds.</summary>
	public async void ConnectionTypeChanged()
	{
		// Between the two radio buttons' events both can read the same; only a settled choice counts.
		if (UsbSerialChecked == BluetoothChecked)
			return;

		Preferences.Set("IsUSBConnection", UsbSerialChecked);
		await ScanAsync();
	}

	/// <summary>Reads and shows the device information of the gauge found under id.</summary>
	public async void ProcessDeviceInfo(string id)
	{
		// An id that is not in the current list is ignored.
		var device = DeviceMatches.FirstOrDefault(d => d.Id == id);
		if (device == null)
			return;

		try
		{
			ShowDeviceInfo(await _connection.ReadInfoAsync(device));
		}
		catch (Exception ex)
		{
			ResetDeviceInfo();
			Toast(string.Format(AppResources.err_device_info, ex.Message));
		}
	}

	public void ResetDeviceInfo() => ShowDeviceInfo(null);

	public void CanConnect(bool canConnect)
	{
		// While connected the button stays enabled so it can disconnect, whatever canConnect says.
		IsConnectEnabled = canConnect || _connection.IsConnected;
		UpdateConnectButton();
	}

	[RelayCommand]
	private async Task Connect()
	{
		// One command toggles the link: while connected it disconnects.
		if (_connection.IsConnected)
		{
			_connection.Disconnect();
			Toast(AppResources.tst_disconnected);
			return;
		}

		if (SelectedDevice == null)
			return;

		IsBusy = true;
		BusyStatus = AppResources.connecting;
		try
		{
			// On failure _deviceInfo is left as it was.
			ShowDeviceInfo(await _connection.ConnectAsync(SelectedDevice));
			Toast(string.Format(AppResources.tst_connected, SelectedDevice.Name));
		}
		catch (Exception ex)
		{
			Toast(string.Format(AppResources.err_connecting, ex.Message));
		}
		finally
		{
			IsBusy = false;
		}
	}

	public void UpdateDeviceConfig() =>
		DeviceConfig = new DeviceConfig(Preferences.Get("Brand", "Garmetor"), Preferences.Get("Model", "DFS"));

	public void UpdateDeviceContent()
	{
		// _deviceInfo may be null, and the layout then gets null as no device.
		SendContentAction((int)ContentActions.ShowDeviceInfo, _deviceInfo!);
		SendContentAction((int)ContentActions.EnableRadioButtons, !_connection.IsConnected);
		IsConnectEnabled = _connection.IsConnected || SelectedDevice != null;
		UpdateConnectButton();
	}

	/// <summary>Lists the gauges again while none is connected, and shows the current state.</summary>
	public void RefreshContent()
	{
		// The scan is started and not awaited, so the current state shows at once and the list
		// fills in later.
		if (!_connection.IsConnected)
			_ = ScanAsync();
		UpdateDeviceContent();
	}

	private async Task ScanAsync()
	{
		IsBusy = true;
		BusyStatus = AppResources.scanning;
		try
		{
			var found = await _connection.ScanAsync(UsbSerialChecked);
			// The list is cleared only after the scan returns, so a failed scan keeps the old
			// matches.
			DeviceMatches.Clear();
			foreach (var device in found)
				DeviceMatches.Add(device);
			if (found.Count == 0)
				Toast(AppResources.tst_no_devices);
		}
		catch (Exception ex)
		{
			Toast(string.Format(AppResources.err_scanning, ex.Message));
		}
		finally
		{
			IsBusy = false;
		}
	}

	private void ShowDeviceInfo(GaugeInfo? info)
	{
		_deviceInfo = info;
		SendContentAction((int)ContentActions.ShowDeviceInfo, info!);
	}

	private void UpdateConnectButton()
	{
		var resources = Application.Current!.Resources;
		var enabled = IsConnectEnabled;
		// The arguments are the label text, then the background and text colours: primary and
		// white when enabled, light background and grey when not.
		SendContentAction((int)ContentActions.ConnectButton,
			_connection.IsConnected ? AppResources.disconnect : AppResources.connect,
			resources[enabled ? "PrimaryColor" : "LightBackground"],
			resources[enabled ? "White" : "Gray500"]);
	}
}
