// Stand-in for Syncfusion.Maui.TabView (a paid library that is not served here): a plain view.
namespace Syncfusion.Maui.TabView;

public class SfTabItem : View
{
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfTabItem));

	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}
