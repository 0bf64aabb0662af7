using JalmeRio.Services;
using JalmeRio.Services.Device;
using JalmeRio.ViewModels;

namespace JalmeRio.ViewControls.ConnectControls;

/// <summary>
/// What the connection page's two layouts share: the scan-and-connect controls, the device
/// information panel, and the actions the view model sends to them.
/// </summary>
public abstract class ConnectLayout : ContentView
{
	private readonly Label _brand = new();
	private readonly Label _model = new();
	private readonly Label _serial = new();
	private readonly Label _unit = new();

	protected ConnectLayout()
	{
		var panel = new Grid { Padding = new Thickness(20), RowSpacing = 10, ColumnDefinitions = { new(GridLength.Star), new(GridLength.Star) } };
		// Styles are looked up by key in the app resources, so those must be built before any
		// layout is created.
		var title = new Label { Style = (Style)Application.Current!.Resources["memoryChartTitle"] };
		title.SetBinding(Label.TextProperty, new TranslateService { Name = "device_info" }.ProvideValue(null!));
		panel.Add(title, 0, 0);
		Grid.SetColumnSpan(title, 2);
		foreach (var (key, value) in new[] { ("brand", _brand), ("model", _model), ("serial", _serial), ("unit", _unit) })
		{
			var row = panel.RowDefinitions.Count;
			panel.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
			var name = new Label { Style = (Style)Application.Current.Resources["infoTextLabel"] };
			name.SetBinding(Label.TextProperty, new TranslateService { Name = key }.ProvideValue(null!));
			value.Style = (Style)Application.Current.Resources["infoTextLabel"];
			panel.Add(name, 0, row);
			panel.Add(value, 1, row);
		}
		panel.RowDefinitions.Insert(0, new RowDefinition(GridLength.Auto));
		InfoPanel = new Border { Content = panel, Margin = new Thickness(20) };
		// A dynamic reference, so the card picks up a replaced "gridCardBorder" resource.
		InfoPanel.SetDynamicResource(StyleProperty, "gridCardBorder");
	}

	protected ScanConnect Scan { get; } = new();

	protected View InfoPanel { get; }

	public virtual void SendAction(int act, object[]? args)
	{
		// Values outside ContentActions, or actions not listed here, change nothing.
		switch ((ConnectionViewModel.ContentActions)act)
		{
			case ConnectionViewModel.ContentActions.ShowDeviceInfo:
				// Null args, or a first item that is not GaugeInfo, shows "-" in every field.
				var info = args?[0] as GaugeInfo;
				_brand.Text = info?.Brand ?? "-";
				_model.Text = info?.Model ?? "-";
				_serial.Text = info?.Serial ?? "-";
				_unit.Text = info?.Unit ?? "-";
				break;
			case ConnectionViewModel.ContentActions.RadioButtonColors:
				// The other actions need args in this order: two colours here, then text and two
				// colours for ConnectButton, and a bool for EnableRadioButtons. A missing or
				// wrongly typed item throws.
				Scan.SetRadioButtonColors((Color)args![0], (Color)args[1]);
				break;
			case ConnectionViewModel.ContentActions.ConnectButton:
				Scan.ConnectButtonText((string)args![0]);
				Scan.ConnectButtonColors((Color)args[1], (Color)args[2]);
				break;
			case ConnectionViewModel.ContentActions.EnableRadioButtons:
				Scan.EnableRadioButtons((bool)args![0]);
				break;
		}
	}
}
