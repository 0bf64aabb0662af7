// Stand-in for Syncfusion.Maui.ListView (a paid library that is not served here): a plain view that
// keeps its items and its selection and raises SelectionChanged.
using System.Collections;

namespace Syncfusion.Maui.ListView;

public class ItemSelectionChangedEventArgs : EventArgs
{
	public IList<object> AddedItems { get; init; } = [];
	public IList<object> RemovedItems { get; init; } = [];
}

public class SfListView : View
{
	public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView));
	public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
		propertyChanged: (b, o, n) => ((SfListView)b).SelectionChanged?.Invoke(b, new ItemSelectionChangedEventArgs
		{
			AddedItems = n == null ? [] : [n],
			RemovedItems = o == null ? [] : [o]
		}));

	public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
	public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

	public event EventHandler<ItemSelectionChangedEventArgs>? SelectionChanged;
}
