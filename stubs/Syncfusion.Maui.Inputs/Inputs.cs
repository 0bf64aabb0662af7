// Stand-in for Syncfusion.Maui.Inputs (a paid library that is not served here): the members the app
// calls, as plain MAUI views with no renderer. The combo box keeps its items and selection.
using System.Collections;
using Syncfusion.Maui.Inputs.DropDownControls;

namespace Syncfusion.Maui.Inputs
{
	public class SfDropdownEntry : View
	{
		public static readonly BindableProperty IsClearButtonVisibleProperty = BindableProperty.Create(nameof(IsClearButtonVisible), typeof(bool), typeof(SfDropdownEntry), true);
		public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(SfDropdownEntry));

		public bool IsClearButtonVisible { get => (bool)GetValue(IsClearButtonVisibleProperty); set => SetValue(IsClearButtonVisibleProperty, value); }
		public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
	}

	/// <summary>
	/// IsEditable and DropDownIconColor are only stored here, since nothing is drawn or typed; in
	/// Syncfusion, IsEditable decides whether the user can type text into the box.
	/// </summary>
	public class SfComboBox : DropDownListBase
	{
		public static readonly BindableProperty DropDownIconColorProperty = BindableProperty.Create(nameof(DropDownIconColor), typeof(Color), typeof(SfComboBox));
		public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(nameof(IsEditable), typeof(bool), typeof(SfComboBox), false);

		public Color DropDownIconColor { get => (Color)GetValue(DropDownIconColorProperty); set => SetValue(DropDownIconColorProperty, value); }
		public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
	}
}

namespace Syncfusion.Maui.Inputs
{
	public class NumericEntryValueChangedEventArgs : EventArgs
	{
		public double? NewValue { get; init; }
		public double? OldValue { get; init; }
	}

	/// <summary>
	/// A bare View: Value, Placeholder and CustomFormat are only stored, and Completed is raised
	/// only by SendCompleted, whereas the Syncfusion entry parses what is typed into Value and
	/// formats the shown value with CustomFormat.
	/// </summary>
	public class SfNumericEntry : View
	{
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double?), typeof(SfNumericEntry), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((SfNumericEntry)b).ValueChanged?.Invoke(b, new NumericEntryValueChangedEventArgs { OldValue = (double?)o, NewValue = (double?)n }));
		public static readonly BindableProperty CustomFormatProperty = BindableProperty.Create(nameof(CustomFormat), typeof(string), typeof(SfNumericEntry));
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfNumericEntry), 14d);
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(SfNumericEntry));

		public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
		public string CustomFormat { get => (string)GetValue(CustomFormatProperty); set => SetValue(CustomFormatProperty, value); }
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

		public event EventHandler<NumericEntryValueChangedEventArgs>? ValueChanged;
		public event EventHandler? Completed;

		/// <summary>What pressing Enter does: raises Completed.</summary>
		public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
	}
}

namespace Syncfusion.Maui.Inputs.DropDownControls
{
	public class DropDownListBase : SfDropdownEntry
	{
		public static readonly BindableProperty DropDownBackgroundProperty = BindableProperty.Create(nameof(DropDownBackground), typeof(Brush), typeof(DropDownListBase));
		public static readonly BindableProperty SelectionTextHighlightColorProperty = BindableProperty.Create(nameof(SelectionTextHighlightColor), typeof(Color), typeof(DropDownListBase));
		public static readonly BindableProperty SelectedDropDownItemBackgroundProperty = BindableProperty.Create(nameof(SelectedDropDownItemBackground), typeof(Brush), typeof(DropDownListBase));
		public static readonly BindableProperty MaxDropDownHeightProperty = BindableProperty.Create(nameof(MaxDropDownHeight), typeof(double), typeof(DropDownListBase), 400d);
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DropDownListBase));
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DropDownListBase), null, BindingMode.TwoWay);
		public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(DropDownListBase));
		public static readonly BindableProperty SelectedValuePathProperty = BindableProperty.Create(nameof(SelectedValuePath), typeof(string), typeof(DropDownListBase));

		public Brush DropDownBackground { get => (Brush)GetValue(DropDownBackgroundProperty); set => SetValue(DropDownBackgroundProperty, value); }
		public Color SelectionTextHighlightColor { get => (Color)GetValue(SelectionTextHighlightColorProperty); set => SetValue(SelectionTextHighlightColorProperty, value); }
		public Brush SelectedDropDownItemBackground { get => (Brush)GetValue(SelectedDropDownItemBackgroundProperty); set => SetValue(SelectedDropDownItemBackgroundProperty, value); }
		public double MaxDropDownHeight { get => (double)GetValue(MaxDropDownHeightProperty); set => SetValue(MaxDropDownHeightProperty, value); }
		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
		public string SelectedValuePath { get => (string)GetValue(SelectedValuePathProperty); set => SetValue(SelectedValuePathProperty, value); }

		/// <summary>The text shown for an item: its DisplayMemberPath property, else the item itself.</summary>
		public string DisplayText(object? item) =>
			item == null ? "" : string.IsNullOrEmpty(DisplayMemberPath) ? item.ToString() ?? ""
				: item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item)?.ToString() ?? "";
	}
}
