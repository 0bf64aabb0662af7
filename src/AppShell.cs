using JalmeRio.Enums;
using JalmeRio.Views;

namespace JalmeRio;

/// <summary>
/// One page per navigation target, each under the target's name as its route. The pages draw
/// their own navigation bar, so Shell's flyout and tabs stay hidden.
/// </summary>
public class AppShell : Shell
{
	public AppShell()
	{
		FlyoutBehavior = FlyoutBehavior.Disabled;
		Add<ConnectionPage>(NavigationTargets.ConnectionPage);
		Add<ForceDataPage>(NavigationTargets.ForceDataPage);
		Add<TorqueDataPage>(NavigationTargets.TorqueDataPage);
		Add<LiveGraphPage>(NavigationTargets.LiveGraphPage);
		Add<SettingsPage>(NavigationTargets.SettingsPage);
		Add<AboutPage>(NavigationTargets.AboutPage);
	}

	private void Add<TPage>(NavigationTargets target) where TPage : Page
	{
		var content = new ShellContent
		{
			Route = target.ToString(),
			ContentTemplate = new DataTemplate(() => App.Services!.GetRequiredService<TPage>())
		};
		SetNavBarIsVisible(content, false);
		Items.Add(content);
	}
}
