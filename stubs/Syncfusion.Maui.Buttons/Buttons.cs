// Stand-in for Syncfusion.Maui.Buttons (a paid library that is not served here): the members the
// app calls, as plain MAUI views with no renderer. Buttons build their Content template and run
// their command when tapped; check boxes, radio buttons and switches keep their state and raise
// StateChanged.
using System.Windows.Input;

namespace Syncfusion.Maui.Buttons;

public class ButtonBase : View
{
	public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ButtonBase));
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ButtonBase));
	public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ButtonBase));
	public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ButtonBase), 14d);
	public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ButtonBase), default(Thickness));
	public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(ButtonBase));
	public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(ButtonBase), 0d);
	public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(ButtonBase), default(CornerRadius));
	public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(ButtonBase), TextAlignment.Center);
	public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(DataTemplate), typeof(ButtonBase),
		propertyChanged: (b, o, n) => ((ButtonBase)b).BuildContent());

	public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
	public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
	public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
	public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
	public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
	public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
	public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
	public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
	public DataTemplate Content { get => (DataTemplate)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

	/// <summary>The view built from the Content template, a logical child of the button.</summary>
	public View? ContentView { get; private set; }

	void BuildContent()
	{
		if (ContentView != null)
			RemoveLogicalChild(ContentView);
		ContentView = Content?.CreateContent() as View;
		if (ContentView != null)
			AddLogicalChild(ContentView);
	}
}

public class SfButton : ButtonBase
{
	public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton));
	public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton));

	public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
	public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

	public event EventHandler<EventArgs>? Clicked;

	/// <summary>What a tap does: raises Clicked and runs the command, unless the button is disabled.</summary>
	public void SendClicked()
	{
		if (!IsEnabled)
			return;
		Clicked?.Invoke(this, EventArgs.Empty);
		if (Command?.CanExecute(CommandParameter) == true)
			Command.Execute(CommandParameter);
	}
}

public class StateChangedEventArgs : EventArgs
{
	public bool? IsChecked { get; init; }
}

public class ToggleButton : ButtonBase
{
	public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false, BindingMode.TwoWay,
		propertyChanged: (b, o, n) => ((ToggleButton)b).OnCheckedChanged((bool?)n));
	public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(ToggleButton));

	public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
	public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }

	public event EventHandler<StateChangedEventArgs>? StateChanged;

	protected virtual void OnCheckedChanged(bool? value) => StateChanged?.Invoke(this, new StateChangedEventArgs { IsChecked = value });

	/// <summary>What a tap does: flips the state, unless the control is disabled.</summary>
	public virtual void Toggle()
	{
		if (IsEnabled)
			IsChecked = IsChecked != true;
	}
}

public class SfCheckBox : ToggleButton
{
	public static readonly BindableProperty TickColorProperty = BindableProperty.Create(nameof(TickColor), typeof(Color), typeof(SfCheckBox));

	public Color TickColor { get => (Color)GetValue(TickColorProperty); set => SetValue(TickColorProperty, value); }
}

public class SfRadioButton : ButtonBase
{
	public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfRadioButton), false, BindingMode.TwoWay,
		propertyChanged: (b, o, n) => ((SfRadioButton)b).OnCheckedChanged((bool)n));
	public static readonly BindableProperty GroupNameProperty = BindableProperty.Create(nameof(GroupName), typeof(string), typeof(SfRadioButton));

	public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
	public string GroupName { get => (string)GetValue(GroupNameProperty); set => SetValue(GroupNameProperty, value); }

	public event EventHandler<StateChangedEventArgs>? StateChanged;

	/// <summary>What a tap does: checks this button, unless it is disabled.</summary>
	public void Check()
	{
		if (IsEnabled)
			IsChecked = true;
	}

	/// <summary>Checking a button unchecks the others of its group on the same page.</summary>
	void OnCheckedChanged(bool value)
	{
		StateChanged?.Invoke(this, new StateChangedEventArgs { IsChecked = value });
		if (!value || string.IsNullOrEmpty(GroupName))
			return;
		Element root = this;
		while (root.Parent != null)
			root = root.Parent;
		foreach (var other in Descendants(root).OfType<SfRadioButton>())
			if (other != this && other.GroupName == GroupName)
				other.IsChecked = false;
	}

	static IEnumerable<Element> Descendants(Element element) =>
		((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().SelectMany(c => Descendants(c).Prepend(c));
}

public class SwitchStateChangedEventArgs : EventArgs
{
	public bool? NewValue { get; init; }
	public bool? OldValue { get; init; }
}

public class SwitchSettings : Element
{
	public static readonly BindableProperty TrackBackgroundProperty = BindableProperty.Create(nameof(TrackBackground), typeof(Brush), typeof(SwitchSettings));

	public Brush TrackBackground { get => (Brush)GetValue(TrackBackgroundProperty); set => SetValue(TrackBackgroundProperty, value); }
}

public class SfSwitch : View
{
	public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
		propertyChanged: (b, o, n) => ((SfSwitch)b).StateChanged?.Invoke(b, new SwitchStateChangedEventArgs { OldValue = (bool?)o, NewValue = (bool?)n }));
	public static readonly BindableProperty AllowIndeterminateStateProperty = BindableProperty.Create(nameof(AllowIndeterminateState), typeof(bool), typeof(SfSwitch), false);
	public static readonly BindableProperty SwitchSettingsProperty = BindableProperty.Create(nameof(SwitchSettings), typeof(SwitchSettings), typeof(SfSwitch));

	public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
	public bool AllowIndeterminateState { get => (bool)GetValue(AllowIndeterminateStateProperty); set => SetValue(AllowIndeterminateStateProperty, value); }
	public SwitchSettings SwitchSettings { get => (SwitchSettings)GetValue(SwitchSettingsProperty); set => SetValue(SwitchSettingsProperty, value); }

	public event EventHandler<SwitchStateChangedEventArgs>? StateChanged;

	/// <summary>What a tap does: flips the state, unless the switch is disabled.</summary>
	public void Toggle()
	{
		// AllowIndeterminateState is kept but never read, so a tap only moves between true and
		// false, and null goes to true. A Syncfusion switch that allows the indeterminate state
		// can also reach null from a tap.
		if (IsEnabled)
			IsOn = IsOn != true;
	}
}
