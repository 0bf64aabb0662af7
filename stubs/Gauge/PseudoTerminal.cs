// Part of the gauge stand-in: a Linux pseudo-terminal, so that the simulated gauge sits behind a
// serial device file that the app opens with System.IO.Ports like a USB serial port.
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace JalmeRio.Gauge;

public sealed partial class PseudoTerminal : IDisposable
{
	private const int O_RDWR = 2;
	private const int O_NOCTTY = 0x100;

	private readonly SafeFileHandle _slave;

	private PseudoTerminal(Stream master, string slavePath, SafeFileHandle slave)
	{
		Master = master;
		SlavePath = slavePath;
		_slave = slave;
	}

	/// <summary>The gauge's end.</summary>
	public Stream Master { get; }

	/// <summary>The serial device the app opens, such as /dev/pts/3.</summary>
	public string SlavePath { get; }

	public static PseudoTerminal Open()
	{
		var master = posix_openpt(O_RDWR | O_NOCTTY);
		if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
			throw new IOException($"No pseudo-terminal: errno {Marshal.GetLastPInvokeError()}");
		var name = new byte[128];
		if (ptsname_r(master, name, (nuint)name.Length) != 0)
			throw new IOException($"No pseudo-terminal name: errno {Marshal.GetLastPInvokeError()}");
		var slavePath = Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));
		// The gauge keeps the device open itself, so that the app closing it does not end the gauge.
		var slave = File.OpenHandle(slavePath, FileMode.Open, FileAccess.ReadWrite);
		var stream = new FileStream(new SafeFileHandle(master, true), FileAccess.ReadWrite, 1);
		return new PseudoTerminal(stream, slavePath, slave);
	}

	public void Dispose()
	{
		Master.Dispose();
		_slave.Dispose();
	}

	[LibraryImport("libc", SetLastError = true)]
	private static partial int posix_openpt(int flags);

	[LibraryImport("libc", SetLastError = true)]
	private static partial int grantpt(int fd);

	[LibraryImport("libc", SetLastError = true)]
	private static partial int unlockpt(int fd);

	[LibraryImport("libc", SetLastError = true)]
	private static partial int ptsname_r(int fd, byte[] buffer, nuint length);
}
