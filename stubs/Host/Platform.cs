// Stand-in for the MAUI platform on this machine (there is no MAUI workload here): a dispatcher on
// one UI thread, the Essentials services that plain net10.0 leaves unimplemented, and a window
// handler that gives the app's window its MauiContext. It starts the app as the platform would.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using JalmeRio.Gauge;
using JalmeRio.Services.Connections;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace JalmeRio.Host;

public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
	private readonly BlockingCollection<Action> _queue = new();
	private readonly PriorityQueue<Action, (DateTime Time, long Order)> _delayed = new();
	private readonly Thread _thread = Thread.CurrentThread;
	private long _sequence;

	public bool IsDispatchRequired => Thread.CurrentThread != _thread;

	public bool Dispatch(Action action)
	{
		_queue.Add(action);
		return true;
	}

	/// <summary>Delayed work runs in the order of its due time, and work due together in the order it came.</summary>
	public bool DispatchDelayed(TimeSpan delay, Action action)
	{
		lock (_delayed)
			_delayed.Enqueue(action, (DateTime.UtcNow + delay, _sequence++));
		return true;
	}

	public IDispatcherTimer CreateTimer() => new HostTimer(this);

	public IDispatcher GetForCurrentThread() => this;

	/// <summary>Runs queued work on the UI thread until the time is up or done says so.</summary>
	public void RunFor(TimeSpan time, Func<bool>? done = null)
	{
		var end = DateTime.UtcNow + time;
		while (done?.Invoke() != true && DateTime.UtcNow < end)
		{
			Action? action = null;
			lock (_delayed)
				if (_delayed.TryPeek(out _, out var due) && due.Time <= DateTime.UtcNow)
					action = _delayed.Dequeue();
			if (action == null && !_queue.TryTake(out action, 5))
				continue;
			try { action(); }
			catch (Exception ex) { Console.WriteLine($"[host] unhandled: {ex}"); }
		}
	}

	private sealed class HostTimer(HostDispatcher dispatcher) : IDispatcherTimer
	{
		private Timer? _timer;

		public TimeSpan Interval { get; set; }
		public bool IsRepeating { get; set; } = true;
		public bool IsRunning => _timer != null;
		public event EventHandler? Tick;

		public void Start()
		{
			_timer?.Dispose();
			_timer = new Timer(_ => dispatcher.Dispatch(() =>
			{
				if (!IsRepeating)
					Stop();
				Tick?.Invoke(this, EventArgs.Empty);
			}), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
		}

		public void Stop()
		{
			_timer?.Dispose();
			_timer = null;
		}
	}
}

sealed class HostSynchronizationContext(HostDispatcher dispatcher) : SynchronizationContext
{
	public override void Post(SendOrPostCallback d, object? state) => dispatcher.Dispatch(() => d(state));
}

/// <summary>Preferences kept in a JSON file in the host's data folder.</summary>
sealed class FilePreferences(string path) : IPreferences
{
	private readonly Dictionary<string, string> _values =
		File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new() : new();

	public bool ContainsKey(string key, string? sharedName) => _values.ContainsKey(key);

	public void Remove(string key, string? sharedName) { _values.Remove(key); Save(); }

	public void Clear(string? sharedName) { _values.Clear(); Save(); }

	public void Set<T>(string key, T value, string? sharedName)
	{
		_values[key] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
		Save();
	}

	public T Get<T>(string key, T defaultValue, string? sharedName) =>
		_values.TryGetValue(key, out var text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

	private void Save() => File.WriteAllText(path, JsonSerializer.Serialize(_values));
}

public sealed class HostDisplay : IDeviceDisplay
{
	public bool KeepScreenOn { get; set; }
	public DisplayInfo MainDisplayInfo { get; set; } = new(1920, 1080, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0);
	public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

sealed class HostDeviceInfo : IDeviceInfo
{
	public string Model => "Host";
	public string Manufacturer => "Host";
	public string Name => Environment.MachineName;
	public string VersionString => Environment.OSVersion.VersionString;
	public Version Version => Environment.OSVersion.Version;
	public DevicePlatform Platform { get; } = DevicePlatform.Create("Host");
	public DeviceIdiom Idiom => DeviceIdiom.Desktop;
	public DeviceType DeviceType => DeviceType.Physical;
}

sealed class HostClipboard : IClipboard
{
	private string? _text;

	public bool HasText => !string.IsNullOrEmpty(_text);
	public event EventHandler<EventArgs>? ClipboardContentChanged;

	public Task SetTextAsync(string? text)
	{
		_text = text;
		Console.WriteLine($"[clipboard] {text}");
		ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
		return Task.CompletedTask;
	}

	public Task<string?> GetTextAsync() => Task.FromResult(_text);
}

/// <summary>Prints the address it is asked to open; there is no browser or mail program here.</summary>
public sealed class HostLauncher : ILauncher
{
	public List<Uri> Opened { get; } = new();

	public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

	public Task<bool> OpenAsync(Uri uri)
	{
		Opened.Add(uri);
		Console.WriteLine($"[launcher] open {uri}");
		return Task.FromResult(true);
	}

	public Task<bool> OpenAsync(OpenFileRequest request) => OpenAsync(new Uri(request.File!.FullPath));

	public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

sealed class HostFileSystem(string folder) : IFileSystem
{
	public string CacheDirectory => Path.Combine(folder, "cache");
	public string AppDataDirectory => folder;

	public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

	public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

sealed class HostAppInfo : IAppInfo
{
	public string PackageName => "com.jalmerio.app";
	public string Name => "JalmeRio";
	public Version Version => typeof(App).Assembly.GetName().Version ?? new Version(1, 0);
	public string VersionString => Version.ToString(3);
	public string BuildString => Version.Revision.ToString(CultureInfo.InvariantCulture);
	public AppTheme RequestedTheme => AppTheme.Light;
	public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
	public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
	public void ShowSettingsUI() { }
}

/// <summary>
/// The app's services as the platform hands them to the window: with the alert dialog that MAUI
/// asks the platform for (it prints the alert and answers with its cancel button).
/// </summary>
sealed class HostServices(IServiceProvider services) : IKeyedServiceProvider
{
	public List<string> Alerts { get; } = new();

	public object? GetService(Type serviceType) => services.GetService(serviceType);

	public object? GetKeyedService(Type serviceType, object? serviceKey) =>
		(serviceKey as string == "Microsoft.Maui.Controls.DisplayAlert"
			? new Func<Page, AlertArguments, Task<bool>>(ShowAlert)
			: (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey));

	public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
		GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for {serviceKey}");

	private Task<bool> ShowAlert(Page page, AlertArguments alert)
	{
		var text = $"{alert.Title}: {alert.Message} [{alert.Cancel}]";
		Alerts.Add(text);
		Console.WriteLine($"[alert] {text}");
		return Task.FromResult(false);
	}
}

sealed class HostWindowHandler : WindowHandler
{
	protected override object CreatePlatformElement() => new object();
}

/// <summary>Starts the app on this machine as the platform would.</summary>
public static class HostPlatform
{
	public static HostDispatcher Dispatcher { get; private set; } = null!;
	public static SynchronizationContext Context { get; private set; } = null!;
	public static Window Window { get; private set; } = null!;
	public static HostLauncher Launcher { get; } = new();
	public static HostDisplay Display { get; } = new();
	public static SimulatedBluetoothLe Bluetooth { get; } = new();
	public static List<string> Alerts => _services.Alerts;
	private static HostServices _services = null!;

	/// <summary>Sets up the platform's services with their files under dataFolder.</summary>
	public static void Init(string dataFolder)
	{
		Directory.CreateDirectory(dataFolder);
		Dispatcher = new HostDispatcher();
		DispatcherProvider.SetCurrent(Dispatcher);
		Context = new HostSynchronizationContext(Dispatcher);
		SynchronizationContext.SetSynchronizationContext(Context);

		SetInternal(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataFolder, "preferences.json")));
		SetInternal(typeof(DeviceDisplay), "SetCurrent", Display);
		SetInternal(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
		SetInternal(typeof(Clipboard), "SetDefault", new HostClipboard());
		SetInternal(typeof(Microsoft.Maui.ApplicationModel.Launcher), "SetDefault", Launcher);
		SetInternal(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataFolder));
		SetInternal(typeof(AppInfo), "SetCurrent", new HostAppInfo());
		IBluetoothLe.Platform = Bluetooth;
	}

	/// <summary>Builds the app, opens its window and shows the first page.</summary>
	public static void Start(string dataFolder)
	{
		Init(dataFolder);
		var mauiApp = MauiProgram.CreateMauiApp();
		_services = new HostServices(mauiApp.Services);
		var context = new MauiContext(_services);
		var app = mauiApp.Services.GetRequiredService<IApplication>();
		Window = (Window)app.CreateWindow(new ActivationState(context));
		var handler = new HostWindowHandler();
		handler.SetMauiContext(context);
		Window.Handler = handler;
		// What a platform's page handler does: the window's alert manager asks for its dialogs.
		var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(Window)!;
		alerts.GetType().GetMethod("Subscribe")!.Invoke(alerts, null);
		((IWindow)Window).Created();
		((IWindow)Window).Activated();
		((IWindow)Window).FrameChanged(new Rect(0, 0, Window.Width, Window.Height));

		if (Window.Page is Shell shell)
		{
			shell.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(Shell.CurrentState))
					Dispatcher.Dispatch(() => CreateCurrentPage(shell));
			};
			CreateCurrentPage(shell);
		}
		Dispatcher.RunFor(TimeSpan.FromMilliseconds(300));
	}

	public static Page? CurrentPage => (Window.Page as Shell)?.CurrentPage;

	/// <summary>What a platform's shell renderer does after navigating: creates the shown page.</summary>
	private static void CreateCurrentPage(Shell shell)
	{
		if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
			// A page on the platform's screen is "platform enabled": its alerts go out from then on.
			typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!
				.SetValue(content.GetOrCreateContent(), true);
	}

	private static void SetInternal(Type type, string method, object implementation) =>
		type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);
}
