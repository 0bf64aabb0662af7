// Stand-in for the MAUI platform on this machine: starts JalmeRio and shows its pages as text.
// Usage: dotnet run --project stubs/Host [-- --data FOLDER]; then type show, tap NAME,
// enter NAME VALUE, pick NAME N, size W H or quit.
using JalmeRio.Host;

var data = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault()
	?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalmeRio.Host");
HostPlatform.Start(data);
Console.WriteLine($"[host] data folder {data}");
Console.WriteLine(TextScreen.Render(HostPlatform.CurrentPage!));

string? line;
var running = true;
while (running && (line = Console.ReadLine()) != null)
{
	HostPlatform.Dispatcher.Dispatch(() =>
	{
		try
		{
			running = TextScreen.Command(HostPlatform.CurrentPage!, line.Trim());
		}
		catch (Exception ex)
		{
			Console.WriteLine($"[host] {ex.Message}");
		}
	});
	// Lets the page settle (its delayed work, toasts, navigation) before it is shown again.
	HostPlatform.Dispatcher.RunFor(TimeSpan.FromMilliseconds(500));
	if (running)
		Console.WriteLine($"---\n{TextScreen.Render(HostPlatform.CurrentPage!)}");
}
