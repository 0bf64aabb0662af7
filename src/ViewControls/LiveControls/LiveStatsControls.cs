using System.Globalization;
using JalmeRio.ViewModels;

namespace JalmeRio.ViewControls.LiveControls;

public partial class LiveStatsControls
{
	/// <summary>Shows the live figures: count, time streamed, data rate and maximum.</summary>
	public void ShowFigures(LiveGraphViewModel viewModel)
	{
		CountLabel.Text = viewModel.LiveReadings.Count.ToString(CultureInfo.CurrentCulture);
		// "hh" is the hours part of the TimeSpan only, so days drop out: 1 day 2 hours shows as
		// 02:00:00.
		TimeLabel.Text = viewModel.ElapsedTime.ToString(@"hh\:mm\:ss", CultureInfo.CurrentCulture);
		DataRateLabel.Text = $"{viewModel.DataRate.ToString("F1", CultureInfo.CurrentCulture)} /s";
		// Until a maximum exists the label shows a dash.
		MaxLabel.Text = viewModel.Max is { } max ? $"{max.Value.ToString("F2", CultureInfo.CurrentCulture)} {max.Unit}" : "-";
	}

	private object LoadAddMaxTemplate() => StatsControlsLogic.Icon("\uE145");

	private object LoadCopyMaxTemplate() => StatsControlsLogic.Icon("\uE14D");

	private object LoadExportTemplate() => StatsControlsLogic.Icon("\uE6B8");

	private object LoadCopyTemplate() => StatsControlsLogic.Icon("\uE14D");

	private object LoadDeleteTemplate() => StatsControlsLogic.Icon("\uE872");
}
