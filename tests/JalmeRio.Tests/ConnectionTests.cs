/*
 * Checks the gauge link at two levels. Some tests drive the shared app's connection page over the
 * simulated Bluetooth radio, and one drives a simulated gauge behind a pseudo-terminal; these all
 * share the single ConnectionService from App.Services and disconnect it in finally, so the next
 * test in the "app" collection starts unconnected. The other tests parse reading lines, or put a
 * GaugeClient on one end of an in-memory duplex pair and play the gauge on the other end.
 */
using System.Text;
using JalmeRio.Gauge;
using JalmeRio.Host;
using JalmeRio.Models;
using JalmeRio.Services.Connections;
using JalmeRio.Services.Device;
using JalmeRio.ViewModels.Records;
using Microsoft.Extensions.DependencyInjection;

namespace JalmeRio.Tests;

[Collection("app")]
public class ConnectionTests(AppFixture app)
{
	private ConnectionService Connection => App.Services!.GetRequiredService<ConnectionService>();

	/// <summary>
	/// The list pick is settled before Connect is tapped, so the chosen device is the one that gets
	/// connected.
	/// </summary>
	private void ConnectOverBluetooth(int device)
	{
		app.GoTo("ConnectionButton");
		app.Tap("BTRadioButton");
		TextScreen.Pick(TextScreen.Find(app.Page, "DeviceListView"), device);
		app.Settle();
		app.Tap("ConnectButton");
	}

	[Fact]
	public void ConnectingOverBluetoothShowsTheDeviceInformationAndDisconnectButton()
	{
		try
		{
			ConnectOverBluetooth(0);

			var text = TextScreen.Render(app.Page);
			Assert.Contains("G0001", text);
			Assert.Contains("[ConnectButton: Disconnect]", text);
			Assert.True(Connection.IsConnected);

			app.Tap("ConnectButton");
			Assert.False(Connection.IsConnected);
			Assert.Contains("[ConnectButton: Connect]", TextScreen.Render(app.Page));
		}
		finally
		{
			Connection.Disconnect();
		}
	}

	[Fact]
	public async Task ConnectingOverUsbSerialReadsTheDeviceInformation()
	{
		using var terminal = PseudoTerminal.Open();
		using var stop = new CancellationTokenSource();
		// The serving task is discarded and runs until stop is cancelled in finally, which happens
		// after the disconnect.
		_ = new SimulatedGauge("Ediron", "TT", "U0042").ServeAsync(terminal.Master, stop.Token);
		try
		{
			var info = await Connection.ConnectAsync(new DeviceMatch(terminal.SlavePath, terminal.SlavePath, "pty"));

			// The unit "Nm" is not passed to the simulated gauge, so it must come from the gauge's
			// answer for this brand and model.
			Assert.Equal(new GaugeInfo("Ediron", "TT", "U0042", "Nm"), info);
		}
		finally
		{
			Connection.Disconnect();
			stop.Cancel();
		}
	}

	[Fact]
	public void SwitchingTheConnectionTypeSavesItAndScansAgain()
	{
		app.GoTo("ConnectionButton");
		app.Tap("BTRadioButton");
		// The default given to Get is the opposite of the expected value, so a key that was never
		// saved fails the assertion.
		Assert.False(Preferences.Get("IsUSBConnection", true));
		Assert.Contains("Garmetor DFS G0001", TextScreen.Render(app.Page));

		app.Tap("USBRadioButton");
		Assert.True(Preferences.Get("IsUSBConnection", false));
		Assert.DoesNotContain("Garmetor DFS G0001", TextScreen.Render(app.Page));
	}

	[Fact]
	public void ALinkThatDropsWhileOnSettingsRaisesTheConnectionLostAlert()
	{
		try
		{
			ConnectOverBluetooth(1);
			app.Tap("SettingsButton");
			// Cleared only after reaching Settings, so that the one alert counted is the one
			// caused by the dropped link.
			HostPlatform.Alerts.Clear();

			HostPlatform.Bluetooth.DropLinks();
			// Waits up to 1000 ms, but stops as soon as any alert has arrived.
			app.Settle(1000, () => HostPlatform.Alerts.Count > 0);

			Assert.Equal(["Connection lost: The connection to the gauge was lost. [OK]"], HostPlatform.Alerts);
			Assert.False(Connection.IsConnected);
		}
		finally
		{
			Connection.Disconnect();
		}
	}

	[Theory]
	[InlineData("12.34 N", 12.34, "N")]
	[InlineData("-0.5 Nm", -0.5, "Nm")]
	public void AReadingLineIsANumberAndAUnit(string line, double value, string unit)
	{
		var reading = GaugeClient.ParseReading(line);
		Assert.Equal((value, unit), (reading.Value, reading.Unit));
	}

	/// <summary>
	/// A comma decimal, a missing unit and plain text are each refused.
	/// </summary>
	[Theory]
	[InlineData("12,34 N")]
	[InlineData("12.34")]
	[InlineData("ERR")]
	public void AMalformedReadingLineIsRefused(string line) =>
		Assert.Throws<FormatException>(() => GaugeClient.ParseReading(line));

	/// <summary>
	/// Commands reads, as ASCII lines, what the client sends to the gauge end.
	/// </summary>
	private static (GaugeClient Client, DuplexStream Gauge, StreamReader Commands) Link()
	{
		var (app, gauge) = DuplexStream.CreatePair();
		return (new GaugeClient(app), gauge, new StreamReader(gauge, Encoding.ASCII));
	}

	[Fact]
	public async Task MemoryIsEveryReadingUpToEndAndOtherReadingsAreRaised()
	{
		var (client, gauge, commands) = Link();
		var raised = new List<ReadingRecord>();
		client.ReadingReceived += raised.Add;

		// MEM is sent before the answer is written. Only the lines up to END become the memory;
		// the 3.00 line after END is raised through ReadingReceived, and the 200 ms delay gives it
		// time to arrive.
		var memory = client.GetMemoryAsync();
		Assert.Equal("MEM", await commands.ReadLineAsync());
		gauge.Write("1.50 N\r\n2.25 N\r\nEND\r\n"u8);
		var readings = await memory;
		gauge.Write("3.00 N\r\n"u8);
		await Task.Delay(200);

		Assert.Equal([1.5, 2.25], readings.Select(r => r.Value));
		Assert.Equal(3.0, Assert.Single(raised).Value);
	}

	[Fact]
	public async Task AMalformedAnswerFailsTheCommand()
	{
		var (client, gauge, commands) = Link();

		var info = client.GetInfoAsync();
		await commands.ReadLineAsync();
		gauge.Write("garbage\r\n"u8);

		await Assert.ThrowsAsync<FormatException>(() => info);
	}

	[Fact]
	public async Task NoAnswerInTimeFailsTheCommand()
	{
		var (client, _, _) = Link();

		// Nothing is ever written to the gauge end, so the command's wait can only end in a
		// TimeoutException.
		await Assert.ThrowsAsync<TimeoutException>(() => client.GetDisplayedAsync());
	}
}
