// Stand-in for the gauge on the USB path: serves a simulated gauge on a pseudo-terminal until
// stopped. Usage: dotnet run --project stubs/Gauge -- BRAND MODEL [SERIAL] [--link /dev/ttyGAUGE0]
using System.Runtime.InteropServices;
using JalmeRio.Gauge;

var brand = args.ElementAtOrDefault(0) ?? "Garmetor";
var model = args.ElementAtOrDefault(1) ?? "DFS";
var serial = args.ElementAtOrDefault(2) is { } s && !s.StartsWith("--") ? s : "U0001";
var link = args.SkipWhile(a => a != "--link").Skip(1).FirstOrDefault();

using var terminal = PseudoTerminal.Open();
var gauge = new SimulatedGauge(brand, model, serial);
gauge.RunTests(5);
if (link != null)
{
	File.Delete(link);
	File.CreateSymbolicLink(link, terminal.SlavePath);
}
Console.WriteLine($"{brand} {model} {serial} on {link ?? terminal.SlavePath}; press Enter to stop");

using var stop = new CancellationTokenSource();
_ = gauge.ServeAsync(terminal.Master, stop.Token);
// Stopped by Enter, Ctrl+C or kill; the link goes with it, as a device file does on unplugging.
using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
_ = Task.Run(() =>
{
	if (Console.ReadLine() != null)
		stop.Cancel();
});
try
{
	await Task.Delay(Timeout.Infinite, stop.Token);
}
catch (OperationCanceledException)
{
}
if (link != null)
	File.Delete(link);

void Stop(PosixSignalContext context)
{
	context.Cancel = true;
	stop.Cancel();
}
