/*
 * Shows an image at a fixed 24 by 24 size and recolours it through a tint behaviour attached in
 * the constructor. Setting IconSource or SymbolColor fires that property's change callback, which
 * writes the new value straight onto the image or the behaviour, so a binding updates the icon
 * with no further code.
 */
using CommunityToolkit.Maui.Behaviors;

namespace JalmeRio.ViewControls;

/// <summary>
/// A navigation icon drawn in one colour: the image's white shape is tinted with SymbolColor.
/// </summary>
public class SymbolIconView : ContentView
{
	public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(SymbolIconView),
		propertyChanged: (b, o, n) => ((SymbolIconView)b)._image.Source = (ImageSource)n);

	public static readonly BindableProperty SymbolColorProperty = BindableProperty.Create(nameof(SymbolColor), typeof(Color), typeof(SymbolIconView),
		propertyChanged: (b, o, n) => ((SymbolIconView)b)._tint.TintColor = (Color)n);

	private readonly IconTintColorBehavior _tint = new();
	private readonly Image _image = new() { WidthRequest = 24, HeightRequest = 24 };

	public SymbolIconView()
	{
		// The tint only reaches the image once the behaviour is attached to it, so both callbacks
		// work on the objects set up here.
		_image.Behaviors.Add(_tint);
		Content = _image;
	}

	public ImageSource IconSource
	{
		get => (ImageSource)GetValue(IconSourceProperty);
		set => SetValue(IconSourceProperty, value);
	}

	public Color SymbolColor
	{
		get => (Color)GetValue(SymbolColorProperty);
		set => SetValue(SymbolColorProperty, value);
	}
}
