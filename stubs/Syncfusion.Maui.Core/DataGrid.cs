// Stand-in for Syncfusion.Maui.DataGrid (a paid renderer that is not served here): a plain view that
// keeps its rows and the settings the app's styles give it.
namespace Syncfusion.Maui.DataGrid;

public enum AutoGenerateColumnsMode { None, Reset }
public enum ColumnWidthMode { None, Fill, Auto }
public enum DataGridSwipeOffsetMode { Auto, Custom }
[Flags] public enum DataGridCopyOption { None = 0, CopyData = 1, IncludeFormat = 2 }
public enum DataGridPasteOption { None, PasteData }
public enum GridLinesVisibility { None, Horizontal, Vertical, Both }
public enum DataGridSelectionMode { None, Single, Multiple }
public enum DataGridSelectionUnit { Row, Cell }

public class DataGridCell : View
{
	public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(DataGridCell), 14d);
	public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(DataGridCell), FontAttributes.None);
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DataGridCell));

	public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
	public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class DataGridTextColumn
{
	public string MappingName { get; set; } = "";
	public string HeaderText { get; set; } = "";
	public string Format { get; set; } = "";
}

public class SfDataGrid : View
{
	public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(SfDataGrid));

	public System.Collections.IEnumerable? ItemsSource { get => (System.Collections.IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
	public IList<DataGridTextColumn> Columns { get; } = new List<DataGridTextColumn>();

	/// <summary>Each row's cells as the columns show them.</summary>
	public IEnumerable<string[]> Rows() => (ItemsSource ?? Array.Empty<object>()).Cast<object>().Select(item => Columns.Select(c =>
		item.GetType().GetProperty(c.MappingName)?.GetValue(item) is { } value
			? value is IFormattable f && c.Format != "" ? f.ToString(c.Format, System.Globalization.CultureInfo.InvariantCulture) : value.ToString() ?? ""
			: "").ToArray());

	static BindableProperty Create<T>(string name, T value) => BindableProperty.Create(name, typeof(T), typeof(SfDataGrid), value);

	/// <summary>
	/// These settings are only kept, and nothing reads them. With AutoGenerateColumnsMode set to
	/// Reset, Syncfusion's grid makes a column for each public property of the items. Here Rows
	/// shows only the columns added to Columns, so an empty Columns gives rows with no cells.
	/// </summary>
	public static readonly BindableProperty AutoGenerateColumnsModeProperty = Create("AutoGenerateColumnsMode", AutoGenerateColumnsMode.Reset);
	public static readonly BindableProperty ColumnWidthModeProperty = Create("ColumnWidthMode", ColumnWidthMode.None);
	public static readonly BindableProperty AllowDeletingProperty = Create("AllowDeleting", false);
	public static readonly BindableProperty AllowSwipingProperty = Create("AllowSwiping", false);
	public static readonly BindableProperty MaxSwipeOffsetProperty = Create("MaxSwipeOffset", 0d);
	public static readonly BindableProperty SwipeOffsetModeProperty = Create("SwipeOffsetMode", DataGridSwipeOffsetMode.Auto);
	public static readonly BindableProperty CopyOptionProperty = Create("CopyOption", DataGridCopyOption.CopyData);
	public static readonly BindableProperty PasteOptionProperty = Create("PasteOption", DataGridPasteOption.None);
	public static readonly BindableProperty GridLinesVisibilityProperty = Create("GridLinesVisibility", GridLinesVisibility.Horizontal);
	public static readonly BindableProperty HeaderGridLinesVisibilityProperty = Create("HeaderGridLinesVisibility", GridLinesVisibility.Horizontal);
	public static readonly BindableProperty SelectionModeProperty = Create("SelectionMode", DataGridSelectionMode.None);
	public static readonly BindableProperty SelectionUnitProperty = Create("SelectionUnit", DataGridSelectionUnit.Row);
	public static readonly BindableProperty VerticalScrollBarVisibilityProperty = Create("VerticalScrollBarVisibility", ScrollBarVisibility.Default);
	public static readonly BindableProperty AllowAsyncScrollingProperty = Create("AllowAsyncScrolling", false);
}
