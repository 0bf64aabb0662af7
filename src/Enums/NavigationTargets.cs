namespace JalmeRio.Enums;

/// <summary>
/// The pages the navigation bar leads to; each name is also the page's Shell route.
/// </summary>
public enum NavigationTargets
{
	ConnectionPage,
	ForceDataPage,
	TorqueDataPage,
	LiveGraphPage,
	SettingsPage,
	AboutPage
}
