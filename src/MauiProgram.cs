using JalmeRio.Interfaces;
using JalmeRio.Services;
using JalmeRio.Services.Connections;
using JalmeRio.ViewModels;
using JalmeRio.Views;
using Serilog;

namespace JalmeRio;

public static class MauiProgram
{
	public static string LogFolder => Path.Combine(FileSystem.AppDataDirectory, "logs");

	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder.UseMauiApp<App>();

		// The daily interval puts the date between "log-" and ".txt", so each day gets a new file.
		Log.Logger = new LoggerConfiguration()
			.WriteTo.File(Path.Combine(LogFolder, "log-.txt"), rollingInterval: RollingInterval.Day)
			.CreateLogger();
		// With dispose set, the static logger is flushed and closed when the logging provider is
		// disposed.
		builder.Logging.AddSerilog(dispose: true);

		builder.Services.AddSingleton(_ => IBluetoothLe.Platform!);
		builder.Services.AddSingleton<ConnectionService>();
		// Resolves to the same ConnectionService singleton, so both types share one connection
		// state.
		builder.Services.AddSingleton<IConnectionStateService>(services => services.GetRequiredService<ConnectionService>());
		builder.Services.AddSingleton<IUiService, UiService>();

		// Pages and view models live once each, so a page keeps its state between visits.
		builder.Services.AddSingleton<ConnectionPage>();
		builder.Services.AddSingleton<ConnectionViewModel>();
		builder.Services.AddSingleton<AboutPage>();
		builder.Services.AddSingleton<AboutViewModel>();
		builder.Services.AddSingleton<ForceDataPage>();
		builder.Services.AddSingleton<ForceDataViewModel>();
		builder.Services.AddSingleton<LiveGraphPage>();
		builder.Services.AddSingleton<LiveGraphViewModel>();
		builder.Services.AddSingleton<TorqueDataPage>();
		builder.Services.AddSingleton<TorqueDataViewModel>();
		builder.Services.AddSingleton<SettingsPage>();
		builder.Services.AddSingleton<SettingsViewModel>();

		var app = builder.Build();
		// Assigned only after Build, so code reading App.Services during registration or building
		// gets null.
		App.Services = app.Services;
		Log.Information("JalmeRio started");
		return app;
	}
}
