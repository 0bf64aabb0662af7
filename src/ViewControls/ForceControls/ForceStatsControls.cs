using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;

namespace JalmeRio.ViewControls.ForceControls;

public partial class ForceStatsControls : IStatsControls
{
	private StatsControlsLogic? _logic;

	/// <summary>
	/// Built on first use rather than in a field initialiser, so it receives the controls the
	/// fields hold at that moment.
	/// </summary>
	private StatsControlsLogic Logic => _logic ??= new StatsControlsLogic(this, EnableLimitsSwitch, UpperLimitEntry, LowerLimitEntry, PassCountLabel,
		UpperFailCountLabel, LowerFailCountLabel, CountLabel, AverageLabel, MaxLabel, MinLabel, StdDeviationLabel, COfVariationLabel);

	public void ShowStats() => Logic.ShowStats();

	/// <summary>
	/// The switch, completion, focus loss and each value change all re-apply the limits, so one
	/// edit can run ApplyLimits several times and it must tolerate repeats.
	/// </summary>
	private void EnableLimitsSwitch_StateChanged(object? sender, SwitchStateChangedEventArgs e) => Logic.ApplyLimits();

	private void LimitEntry_Completed(object? sender, EventArgs e) => Logic.ApplyLimits();

	private void LimitEntry_Unfocused(object? sender, FocusEventArgs e) => Logic.ApplyLimits();

	private void UpperLimitEntry_ValueChanged(object? sender, NumericEntryValueChangedEventArgs e) => Logic.ApplyLimits();

	private void LowerLimitEntry_ValueChanged(object? sender, NumericEntryValueChangedEventArgs e) => Logic.ApplyLimits();

	private object LoadPrintButtonContent() => StatsControlsLogic.Icon("\uE8AD");

	private object LoadDownloadButtonContent() => StatsControlsLogic.Icon("\uF090");

	private object LoadExportButtonContent() => StatsControlsLogic.Icon("\uE6B8");

	private object LoadCopyButtonContent() => StatsControlsLogic.Icon("\uE14D");

	private object LoadDeleteButtonContent() => StatsControlsLogic.Icon("\uE872");
}
