using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using JalmeRio.Enums;
using JalmeRio.Resources.Strings;
using JalmeRio.Services;
using JalmeRio.Services.Connections;
using JalmeRio.ViewModels.Records;

namespace JalmeRio.ViewModels;

/// <summary>
/// What the data pages share: the readings, their statistics against the limits, downloading the
/// gauge's memory, and exporting, copying and deleting the readings.
/// </summary>
public abstract partial class DataViewModel : BaseViewModel
{
	/// <summary>What a data page's layout is asked to show.</summary>
	public enum ContentActions
	{
		SetUnitLabels,
		SetTorqueContentView,
		SetTargetLineColour,
		SetChartContentView,
		SetChartLabels,
		SetPageContent,
		UpdateChartData,
		SaveChart
	}

	public enum PageActions
	{
		DisplayToast,
		DisplayPopup,
		RefreshLayout = RefreshLayoutAction
	}

	protected DataViewModel(NavigationTargets page, ConnectionService connection) : base(page)
	{
		Connection = connection;
	}

	protected ConnectionService Connection { get; }

	/// <summary>Starts the names of the files the page saves.</summary>
	public abstract string FilePrefix { get; }

	public ObservableCollection<ReadingRecord> Readings { get; } = new();

	public ReadingLimits Limits { get; } = new();

	public ReadingStats Stats { get; private set; } = new(0, 0, 0, 0, 0, 0, 0, 0, 0);

	public string Unit => Readings.LastOrDefault()?.Unit ?? (ForceModeEnabled ? "N" : "Nm");

	/// <summary>
	/// Works out the statistics and each reading's result, and shows them; with refreshData the
	/// chart and the readings grid are drawn again too.
	/// </summary>
	public void CalculateStats(bool refreshData)
	{
		Stats = ReadingStatistics.Calculate(Readings, Limits);
		foreach (var reading in Readings)
			reading.Result = Limits.EnableLimits ? ReadingStatistics.Classify(reading.Value, Limits).ToString() : "";
		SendContentAction((int)ContentActions.SetPageContent);
		if (refreshData)
		{
			SendContentAction((int)ContentActions.UpdateChartData, 1);
			SendContentAction((int)ContentActions.UpdateChartData, 2);
		}
	}

	/// <summary>Shows the content that depends on the gauge, after a change of device.</summary>
	public void UpdateDeviceContent()
	{
		SendContentAction((int)ContentActions.SetUnitLabels);
		CalculateStats(true);
	}

	public void ApplyLimits(bool enableLimits, double upperLimit, double lowerLimit)
	{
		Limits.Save(enableLimits, upperLimit, lowerLimit);
		CalculateStats(true);
		SendContentAction((int)ContentActions.SetTargetLineColour,
			enableLimits ? Colors.Black : (Color)Application.Current!.Resources["LabelText"]);
	}

	protected void AddReadings(IEnumerable<ReadingRecord> readings)
	{
		foreach (var reading in readings)
		{
			reading.Number = Readings.Count + 1;
			Readings.Add(reading);
		}
		CalculateStats(true);
	}

	/// <summary>Toasts that no gauge is connected, where a command needs one.</summary>
	protected bool RequireGauge()
	{
		if (Connection.IsConnected)
			return true;
		Toast(AppResources.tst_not_connected);
		return false;
	}

	[RelayCommand]
	private async Task DownloadData()
	{
		if (!RequireGauge())
			return;

		IsBusy = true;
		try
		{
			var memory = await Connection.Client!.GetMemoryAsync();
			AddReadings(memory);
			Toast(string.Format(AppResources.tst_downloaded, memory.Count));
		}
		catch (Exception ex)
		{
			Toast(string.Format(AppResources.err_gauge, ex.Message));
		}
		finally
		{
			IsBusy = false;
		}
	}

	[RelayCommand]
	private void ShowExportPopup()
	{
		if (Readings.Count == 0)
			Toast(AppResources.tst_no_data);
		else
			SendPageAction((int)PageActions.DisplayPopup);
	}

	public Task SaveDataAsync() => SaveReadingsAsync(FilePrefix, Readings);

	[RelayCommand]
	private Task CopyData() => CopyReadingsAsync(Readings);

	[RelayCommand]
	private void DeleteData()
	{
		Readings.Clear();
		CalculateStats(true);
		Toast(AppResources.tst_deleted);
	}
}
