/*
 * Turns each reading that the connection's client reports into a reading on this page.
 * StartListening drops any earlier subscription before subscribing to the current client, and
 * StopListening unsubscribes. Each reading is handed to AddReadings through the UI dispatcher,
 * because the event may arrive on another thread.
 */
using JalmeRio.Enums;
using JalmeRio.Services;
using JalmeRio.Services.Connections;
using JalmeRio.Services.Device;
using JalmeRio.ViewModels.Records;

namespace JalmeRio.ViewModels;

public partial class TorqueDataViewModel : DataViewModel
{
	private GaugeClient? _listening;

	public TorqueDataViewModel(ConnectionService connection) : base(NavigationTargets.TorqueDataPage, connection)
	{
	}

	public override string FilePrefix => "torque";

	public ReadingLimits TorqueLimits => Limits;

	/// <summary>Each finished test the connected torque tester sends becomes a reading.</summary>
	public void StartListening()
	{
		StopListening();
		// The client is kept so that StopListening unsubscribes from the same one, even if
		// Connection.Client has changed since.
		_listening = Connection.Client;
		if (_listening != null)
			_listening.ReadingReceived += OnTestFinished;
	}

	public void StopListening()
	{
		if (_listening != null)
			_listening.ReadingReceived -= OnTestFinished;
		_listening = null;
	}

	private void OnTestFinished(ReadingRecord peak) => Application.Current!.Dispatcher.Dispatch(() => AddReadings([peak]));
}
