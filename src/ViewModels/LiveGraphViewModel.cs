using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using JalmeRio.Enums;
using JalmeRio.Resources.Strings;
using JalmeRio.Services.Connections;
using JalmeRio.Services.Device;
using JalmeRio.ViewModels.Records;

namespace JalmeRio.ViewModels;

/// <summary>
/// The force gauge's readings streamed while the page is shown (LIVE 1 / LIVE 0), with their
/// count, the time they span, their rate and their maximum.
/// </summary>
public partial class LiveGraphViewModel : BaseViewModel, IDisposable
{
	/// <summary>The page action that shows the export popup; 0 shows a toast.</summary>
	public const int DisplayPopupAction = 1;

	/// <summary>The content action that shows the readings and their figures again.</summary>
	public const int ShowLiveDataAction = 0;

	private readonly ConnectionService _connection;
	private readonly ForceDataViewModel _forceData;
	private GaugeClient? _live;
	private DateTime _liveSince;
	private TimeSpan _elapsedBefore;

	public LiveGraphViewModel(ConnectionService connection, ForceDataViewModel forceData) : base(NavigationTargets.LiveGraphPage)
	{
		_connection = connection;
		_forceData = forceData;
		App.LanguageChanged += () => OnPropertyChanged(nameof(Title));
	}

	public string Title => AppResources.live_graph;

	public List<ReadingRecord> LiveReadings { get; } = new();

	public TimeSpan ElapsedTime => _elapsedBefore + (_live != null ? DateTime.Now - _liveSince : TimeSpan.Zero);

	/// <summary>Readings a second over the time streamed.</summary>
	public double DataRate => ElapsedTime.TotalSeconds > 0 ? LiveReadings.Count / ElapsedTime.TotalSeconds : 0;

	public ReadingRecord? Max => LiveReadings.MaxBy(r => r.Value);

	public async Task StartLiveAsync()
	{
		if (_live != null || _connection.Client is not { } client)
			return;

		_live = client;
		_liveSince = DateTime.Now;
		client.ReadingReceived += OnLiveReading;
		try
		{
			await client.SetLiveAsync(true);
		}
		catch (Exception ex)
		{
			StopLive();
			Toast(string.Format(AppResources.err_gauge, ex.Message));
		}
	}

	/// <summary>Stops the stream; the time streamed so far is kept.</summary>
	public void StopLive()
	{
		if (_live is not { } client)
			return;

		client.ReadingReceived -= OnLiveReading;
		_elapsedBefore = ElapsedTime;
		_live = null;
		if (client.IsOpen)
			_ = client.SetLiveAsync(false).ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
	}

	private void OnLiveReading(ReadingRecord reading) => Application.Current!.Dispatcher.Dispatch(() =>
	{
		reading.Number = LiveReadings.Count + 1;
		LiveReadings.Add(reading);
		SendContentAction(ShowLiveDataAction);
	});

	/// <summary>Puts the maximum on the force data page as a reading.</summary>
	[RelayCommand]
	private void AddMaxValue()
	{
		if (Max is not { } max)
		{
			Toast(AppResources.tst_no_data);
			return;
		}
		_forceData.AddReading(max with { });
		Toast(AppResources.tst_max_added);
	}

	[RelayCommand]
	private async Task CopyMaxValue()
	{
		if (Max is not { } max)
		{
			Toast(AppResources.tst_no_data);
			return;
		}
		await Clipboard.Default.SetTextAsync($"{max.Value.ToString("F2", CultureInfo.InvariantCulture)} {max.Unit}");
		Toast(AppResources.tst_copied);
	}

	[RelayCommand]
	private void ShowExportPopup()
	{
		if (LiveReadings.Count == 0)
			Toast(AppResources.tst_no_data);
		else
			SendPageAction(DisplayPopupAction);
	}

	public Task SaveDataAsync() => SaveReadingsAsync("live", LiveReadings);

	[RelayCommand]
	private Task CopyLiveData() => CopyReadingsAsync(LiveReadings);

	[RelayCommand]
	private void DeleteLiveData()
	{
		LiveReadings.Clear();
		_elapsedBefore = TimeSpan.Zero;
		_liveSince = DateTime.Now;
		SendContentAction(ShowLiveDataAction);
		Toast(AppResources.tst_deleted);
	}

	public void Dispose()
	{
		StopLive();
		GC.SuppressFinalize(this);
	}
}
