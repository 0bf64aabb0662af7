using JalmeRio.Host;

namespace JalmeRio.Tests;

/// <summary>The app started once on the host platform, in a data folder of its own.</summary>
public sealed class AppFixture
{
	public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), $"jalmerio-tests-{Guid.NewGuid():N}");

	public AppFixture()
	{
		HostPlatform.Start(DataFolder);
		StartPreferences = File.ReadAllText(Path.Combine(DataFolder, "preferences.json"));
		StartScreen = TextScreen.Render(Page);
		StartThemes = Application.Current!.Resources.MergedDictionaries.ToList();
	}

	/// <summary>What the start left, before any test ran: the preferences file, the first screen, the themes.</summary>
	public string StartPreferences { get; }
	public string StartScreen { get; }
	public List<ResourceDictionary> StartThemes { get; }

	public Page Page => HostPlatform.CurrentPage!;

	/// <summary>Lets queued and delayed UI work run, on the UI thread as the app has it.</summary>
	public void Settle(int milliseconds = 300, Func<bool>? done = null)
	{
		SynchronizationContext.SetSynchronizationContext(HostPlatform.Context);
		HostPlatform.Dispatcher.RunFor(TimeSpan.FromMilliseconds(milliseconds), done);
	}

	public void Tap(string name)
	{
		SynchronizationContext.SetSynchronizationContext(HostPlatform.Context);
		TextScreen.Tap(TextScreen.Find(Page, name));
		Settle();
	}

	/// <summary>Goes to a page by its route, as the navigation bar's buttons do.</summary>
	public void Navigate(string route)
	{
		_ = Shell.Current.GoToAsync($"//{route}");
		Settle();
	}

	public void GoTo(string navButton)
	{
		if (Page.GetType().Name != navButton.Replace("Button", "Page"))
			Tap(navButton);
	}
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}
