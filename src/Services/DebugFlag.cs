namespace JalmeRio.Services;

/// <summary>Whether this is a debug build, where diagnostics such as the live data rate show.</summary>
public static class DebugFlag
{
#if DEBUG
	public const bool IsDebug = true;
#else
	public const bool IsDebug = false;
#endif
}
