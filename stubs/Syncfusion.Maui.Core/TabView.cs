// Stand-in for Syncfusion.Maui.TabView (a paid library that is not served here): a row of tab
// headers over the selected tab's content.
namespace Syncfusion.Maui.TabView;

public class SfTabItem : View
{
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfTabItem));
	public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(SfTabItem));

	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
	public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
	public View? Content { get; set; }

	/// <summary>What a tap does: selects this tab.</summary>
	public void Select()
	{
		if (Parent?.Parent?.Parent is SfTabView tabView)
			tabView.SelectedIndex = tabView.Items.IndexOf(this);
	}
}

public class TabSelectionChangedEventArgs : EventArgs
{
	public double NewIndex { get; init; }
}

public class SfTabView : ContentView
{
	public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(double), typeof(SfTabView), 0d,
		propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelected());

	private readonly HorizontalStackLayout _headers = new();
	private readonly ContentView _content = new();

	public SfTabView()
	{
		Content = new VerticalStackLayout { _headers, _content };
	}

	/// <summary>
	/// A new list is built on each read, so adding to it adds no tab. Syncfusion's Items is the
	/// live collection of tabs.
	/// </summary>
	public IList<SfTabItem> Items => _headers.Children.Cast<SfTabItem>().ToList();

	public double SelectedIndex { get => (double)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

	public event EventHandler<TabSelectionChangedEventArgs>? SelectionChanged;

	public void AddItem(SfTabItem item)
	{
		_headers.Add(item);
		ShowSelected();
	}

	private void ShowSelected()
	{
		var index = (int)SelectedIndex;
		_content.Content = index < _headers.Count ? ((SfTabItem)_headers[index]).Content : null;
		SelectionChanged?.Invoke(this, new TabSelectionChangedEventArgs { NewIndex = index });
	}
}
