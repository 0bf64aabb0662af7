namespace JalmeRio.Interfaces;

/// <summary>
/// Raises ConnectionStateChanged with true on connect and false on disconnect or when the link
/// drops.
/// </summary>
public interface IConnectionStateService
{
	event EventHandler<bool>? ConnectionStateChanged;
}
