/*
 * Builds the torque page's statistics panel from its markup and hands its switch, entries and
 * labels to a StatsControlsLogic, which does all the showing and saving. Each limit event, whether
 * the switch changing, an entry completing, losing focus or changing value, leads to ApplyLimits.
 * That method ignores changes ShowStats makes while it writes the controls, and saves only values
 * that differ from the saved ones, so the repeated events cost nothing. The four Load methods give
 * the data buttons their icon labels.
 */
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;

namespace JalmeRio.ViewControls.TorqueControls;

public partial class TorqueStatsControls : IStatsControls
{
	private Grid ContentGrid;
	private Label UpperLimitLabel;
	private Label LowerLimitLabel;
	private SfSwitch EnableLimitsSwitch;
	private SfNumericEntry UpperLimitEntry;
	private SfNumericEntry LowerLimitEntry;
	private Label PassCountLabel;
	private Label UpperFailCountLabel;
	private Label LowerFailCountLabel;
	private Label CountLabel;
	private Label AverageLabel;
	private Label MaxLabel;
	private Label MinLabel;
	private Label StdDeviationLabel;
	private Label COfVariationLabel;
	private Grid DataButtonsGrid;
	private SfButton DownloadButton;
	private SfButton ExportButton;
	private SfButton CopyButton;
	private SfButton DeleteButton;
	private SfBusyIndicator TorqueDataBusy;
	private readonly StatsControlsLogic _logic;

	public TorqueStatsControls()
	{
		// Must run before _logic is built: the logic keeps the control references it is given, so
		// building it first would hand it the fields' earlier values.
		InitializeComponent();
		_logic = new StatsControlsLogic(this, EnableLimitsSwitch, UpperLimitEntry, LowerLimitEntry, PassCountLabel, UpperFailCountLabel,
			LowerFailCountLabel, CountLabel, AverageLabel, MaxLabel, MinLabel, StdDeviationLabel, COfVariationLabel);
	}

	public void ShowStats() => _logic.ShowStats();

	private void EnableLimitsSwitch_StateChanged(object? sender, SwitchStateChangedEventArgs e) => _logic.ApplyLimits();

	private void LimitEntry_Completed(object? sender, EventArgs e) => _logic.ApplyLimits();

	private void LimitEntry_Unfocused(object? sender, FocusEventArgs e) => _logic.ApplyLimits();

	private void UpperLimitEntry_ValueChanged(object? sender, NumericEntryValueChangedEventArgs e) => _logic.ApplyLimits();

	private void LowerLimitEntry_ValueChanged(object? sender, NumericEntryValueChangedEventArgs e) => _logic.ApplyLimits();

	/// <summary>
	/// Each call builds a new Label, so no two buttons share one icon instance.
	/// </summary>
	private object LoadDownloadButtonContent() => StatsControlsLogic.Icon("\uF090");

	private object LoadExportButtonContent() => StatsControlsLogic.Icon("\uE6B8");

	private object LoadCopyButtonContent() => StatsControlsLogic.Icon("\uE14D");

	private object LoadDeleteButtonContent() => StatsControlsLogic.Icon("\uE872");
}
