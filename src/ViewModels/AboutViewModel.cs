using System.IO.Compression;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Input;
using JalmeRio.Enums;
using JalmeRio.Resources.Strings;
using Microsoft.Extensions.Logging;

namespace JalmeRio.ViewModels;

public partial class AboutViewModel : BaseViewModel
{
	private readonly ILogger<AboutViewModel> _logger;

	public AboutViewModel(ILogger<AboutViewModel> logger) : base(NavigationTargets.AboutPage)
	{
		_logger = logger;
	}

	public string VersionInfo => $"{AppResources.version} {AppInfo.Current.VersionString}";

	/// <summary>
	/// The year is read on each get, so it follows the clock.
	/// </summary>
	public string CopyrightInfo => $"{AppResources.copyright} © {DateTime.Now.Year} {AppInfo.Current.Name}";

	[RelayCommand]
	private async Task LaunchURL(string url)
	{
		try
		{
			// A malformed url makes new Uri throw, which is logged like a failed launch.
			await Launcher.Default.OpenAsync(new Uri(url));
		}
		catch (Exception ex)
		{
			LogAboutError(ex.Message);
		}
	}

	/// <summary>
	/// Zips every log file the app has written and saves the zip where the user chooses.
	/// </summary>
	[RelayCommand]
	private async Task ZipAndSaveLogs()
	{
		try
		{
			using var zipStream = new MemoryStream();
			// leaveOpen true keeps zipStream usable after the archive is disposed, and the archive
			// finishes writing on disposal, so this block must close before the stream is rewound.
			using (var zip = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
			{
				foreach (var path in Directory.EnumerateFiles(MauiProgram.LogFolder))
				{
					// The logger keeps today's file open, so it is read with sharing allowed.
					using var log = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					using var entry = zip.CreateEntry(Path.GetFileName(path)).Open();
					await log.CopyToAsync(entry);
				}
			}

			// Rewound so the saver reads the zip from its start.
			zipStream.Position = 0;
			var result = await FileSaver.Default.SaveAsync($"JalmeRio_logs_{DateTime.Now:yyyyMMdd_HHmmss}.zip", zipStream);
			// Throws when the save did not succeed, sending that case to the error toast.
			result.EnsureSuccess();
			Toast(string.Format(AppResources.tst_logs_saved, result.FilePath));
		}
		catch (Exception ex)
		{
			LogAboutError(ex.Message);
			Toast(AppResources.err_saving_logs);
		}
	}

	[LoggerMessage(Level = LogLevel.Error, Message = "About Page Error: {Message}")]
	private partial void LogAboutError(string Message);
}
