using JalmeRio.Resources.Strings;
using JalmeRio.ViewModels;
using Syncfusion.Maui.TabView;

namespace JalmeRio.ViewControls.ConnectControls;

/// <summary>The scan-and-connect controls and the device information on two tabs.</summary>
public class ConnectPortrait : ConnectLayout
{
	private readonly SfTabView _tabs = new();
	private readonly SfTabItem _scanTab;
	private readonly SfTabItem _infoTab;

	public ConnectPortrait()
	{
		// Indexing Application resources throws when "tabItems" is missing, so both tab items need
		// that style defined.
		_scanTab = new SfTabItem { Content = Scan, Style = (Style)Application.Current!.Resources["tabItems"] };
		_infoTab = new SfTabItem { Content = InfoPanel, Style = (Style)Application.Current.Resources["tabItems"] };
		_tabs.AddItem(_scanTab);
		_tabs.AddItem(_infoTab);
		// Recolours the headers on every tab switch; index 0 is the scan tab and 1 the info tab.
		_tabs.SelectionChanged += (s, e) => SetTabIconColors((int)e.NewIndex);
		SetTabTexts();
		Content = _tabs;
	}

	public int GetSelectedTabIndex() => (int)_tabs.SelectedIndex;

	/// <summary>The selected tab in the active colour, the other in the plain one.</summary>
	public void SetTabIconColors(int selectedIndex)
	{
		var resources = Application.Current!.Resources;
		// An index other than 0 or 1 leaves both headers in the plain colour.
		_scanTab.TextColor = (Color)resources[selectedIndex == 0 ? "TabTextActive" : "TabText"];
		_infoTab.TextColor = (Color)resources[selectedIndex == 1 ? "TabTextActive" : "TabText"];
	}

	/// <summary>
	/// Only text refresh and header colours are handled here; every other action falls through to
	/// the base layout.
	/// </summary>
	public override void SendAction(int act, object[]? args)
	{
		switch ((ConnectionViewModel.ContentActions)act)
		{
			case ConnectionViewModel.ContentActions.RefreshTexts:
				SetTabTexts();
				break;
			case ConnectionViewModel.ContentActions.TabIconColors:
				SetTabIconColors(GetSelectedTabIndex());
				break;
			default:
				base.SendAction(act, args);
				break;
		}
	}

	private void SetTabTexts()
	{
		_scanTab.Header = AppResources.scan_connect;
		_infoTab.Header = AppResources.device_info;
	}
}
