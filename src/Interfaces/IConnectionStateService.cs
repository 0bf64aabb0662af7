namespace JalmeRio.Interfaces;

/// <summary>
/// Tells whether a gauge is connected, and raises ConnectionStateChanged with true on connect and
/// false on disconnect or when the link drops.
/// </summary>
public interface IConnectionStateService
{
	bool IsConnected { get; }

	event EventHandler<bool>? ConnectionStateChanged;
}
