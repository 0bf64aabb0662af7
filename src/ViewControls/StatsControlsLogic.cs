using System.Globalization;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;

namespace JalmeRio.ViewControls;

/// <summary>What a data page's statistics controls show, redrawn on the page's SetPageContent.</summary>
public interface IStatsControls
{
	void ShowStats();
}

/// <summary>
/// The statistics controls' shared part: the limit switch and entries (saved, statistics worked
/// out again) and the figures of the view model they are bound to.
/// </summary>
public sealed class StatsControlsLogic(View owner, SfSwitch enableLimits, SfNumericEntry upperLimit, SfNumericEntry lowerLimit,
	Label passed, Label over, Label under, Label count, Label average, Label max, Label min, Label stdDeviation, Label cOfVariation)
{
	private bool _showing;

	private DataViewModel? ViewModel => owner.BindingContext as DataViewModel;

	public void ShowStats()
	{
		if (ViewModel is not { } vm)
			return;

		_showing = true;
		var stats = vm.Stats;
		string Value(double value) => $"{value.ToString("F2", CultureInfo.CurrentCulture)} {vm.Unit}";
		count.Text = stats.Count.ToString(CultureInfo.CurrentCulture);
		average.Text = Value(stats.Average);
		max.Text = Value(stats.Max);
		min.Text = Value(stats.Min);
		stdDeviation.Text = Value(stats.StdDeviation);
		cOfVariation.Text = $"{stats.CoefficientOfVariation.ToString("F2", CultureInfo.CurrentCulture)} %";
		passed.Text = stats.Passed.ToString(CultureInfo.CurrentCulture);
		over.Text = stats.Over.ToString(CultureInfo.CurrentCulture);
		under.Text = stats.Under.ToString(CultureInfo.CurrentCulture);
		// The pass/over/under counts are greyed while the limits are off.
		passed.IsEnabled = over.IsEnabled = under.IsEnabled = vm.Limits.EnableLimits;
		enableLimits.IsOn = vm.Limits.EnableLimits;
		upperLimit.Value = vm.Limits.UpperLimit;
		lowerLimit.Value = vm.Limits.LowerLimit;
		_showing = false;
	}

	/// <summary>Saves the switch and the entries as the limits; an empty entry is the 0 its placeholder shows.</summary>
	public void ApplyLimits()
	{
		if (_showing || ViewModel is not { } vm)
			return;

		bool enable = enableLimits.IsOn == true;
		double upper = upperLimit.Value ?? 0, lower = lowerLimit.Value ?? 0;
		if ((enable, upper, lower) != (vm.Limits.EnableLimits, vm.Limits.UpperLimit, vm.Limits.LowerLimit))
			vm.ApplyLimits(enable, upper, lower);
	}

	/// <summary>A button's icon, in the icon font.</summary>
	public static Label Icon(string glyph) => new() { Text = glyph, Style = (Style)Application.Current!.Resources["IconButtonLabel"] };
}
