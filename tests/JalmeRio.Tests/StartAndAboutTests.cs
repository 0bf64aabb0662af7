/*
 * Checks what the app's start leaves and the navigation bar, About page, window sizing, theme
 * fallback and toasts. Tests that build a second App, change the display or resize the window
 * restore Application.Current, the display and the size in finally, because all the tests share
 * one started app.
 */
using System.IO.Compression;
using JalmeRio.Host;
using JalmeRio.Models;
using JalmeRio.Themes;
using JalmeRio.ViewControls;
using JalmeRio.ViewModels;
using JalmeRio.Views;

namespace JalmeRio.Tests;

[Collection("app")]
public class StartAndAboutTests(AppFixture app)
{
	[Fact]
	public void StartWritesDefaultsAndShowsFirstPageInLightEnglish()
	{
		// The preferences file as it was before any test ran; every value is a string, so the bool
		// is saved as "True".
		var defaults = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(app.StartPreferences)!;
		Assert.Equal(("Light", "en", "Garmetor", "DFS", "True"),
			(defaults["Theme"], defaults["Language"], defaults["Brand"], defaults["Model"], defaults["IsUSBConnection"]));
		Assert.Contains(app.StartThemes, d => d is LightTheme);
		// The connection page's own title, on a line of its own (the nav bar's button says it too).
		Assert.Contains("Device connection", app.StartScreen.Split('\n'));
	}

	[Fact]
	public void NavBarTakesUsToAboutAndShowsVersionAndCopyright()
	{
		app.GoTo("SettingsButton");
		app.Tap("AboutButton");

		Assert.IsType<AboutPage>(app.Page);
		var text = TextScreen.Render(app.Page);
		Assert.Contains($"Version {AppInfo.Current.VersionString}", text);
		Assert.Contains($"© {DateTime.Now.Year}", text);
		// A color resource as ARGB hex: the current page's button is tinted with IconSelected and
		// the other buttons with Icon.
		string Tint(string key) => ((Color)Application.Current!.Resources[key]).ToArgbHex();
		Assert.Contains($"[AboutButton: info_24px_white.png {Tint("IconSelected")}]", text);
		Assert.Contains($"[SettingsButton: settings_24px_white.png {Tint("Icon")}]", text);
	}

	[Fact]
	public void ToggleButtonHidesAndShowsTheNavBar()
	{
		app.GoTo("AboutButton");
		app.Tap("ToggleNavBarCommand");
		Assert.DoesNotContain("SettingsButton", TextScreen.Render(app.Page));
		// A hidden bar also has zero width in the view model.
		Assert.Equal(0, ((BaseViewModel)app.Page.BindingContext).NavBarWidth.Value);

		app.Tap("ToggleNavBarCommand");
		Assert.Contains("SettingsButton", TextScreen.Render(app.Page));
	}

	[Fact]
	public void InPortraitEachPageArrivesWithItsNavBarCollapsed()
	{
		app.GoTo("ConnectionButton");
		var collapsed = new List<bool>();
		// Portrait. The finally block restores 1110 by 810, the size the other tests expect.
		TextScreen.Command(app.Page, "size 600 1000");
		app.Settle();
		try
		{
			// The connection page's toggle has its own name, DC_NavToggle.
			foreach (var (navButton, toggle) in new[] { ("SettingsButton", "ToggleNavBarCommand"), ("AboutButton", "ToggleNavBarCommand"), ("ConnectionButton", "DC_NavToggle") })
			{
				app.Tap(navButton);
				// A bar counts as collapsed when its button's name is missing from the rendered
				// screen.
				collapsed.Add(!TextScreen.Render(app.Page).Contains(navButton));
				// Opened again, as a user does to reach the next page.
				app.Tap(toggle);
			}
		}
		finally
		{
			TextScreen.Command(app.Page, "size 1110 810");
			app.Settle();
		}

		Assert.Equal([true, true, true], collapsed);
	}

	[Fact]
	public void LinkOpensItsAddress()
	{
		app.GoTo("AboutButton");
		app.Tap("Privacy policy");

		Assert.Contains(new Uri("https://product.example/privacy-policy-en/"), HostPlatform.Launcher.Opened);
	}

	[Fact]
	public void ZipButtonSavesTheLogFilesAndSaysWhere()
	{
		app.GoTo("AboutButton");
		var saved = Path.Combine(app.DataFolder, "Saved");
		app.Tap("ZipAndSaveLogsCommand");
		// Waits for the folder and for the path to appear on the screen, since the message comes
		// after the file.
		app.Settle(2000, () => Directory.Exists(saved) && TextScreen.Render(app.Page).Contains(saved));

		var zipPath = Directory.GetFiles(saved, "*.zip").Single();
		using (var zip = ZipFile.OpenRead(zipPath))
			Assert.Contains(zip.Entries, e => e.Name.StartsWith("log-") && e.Length > 0);
		Assert.Contains(zipPath, TextScreen.Render(app.Page));
	}

	[Theory]
	[InlineData("Ediron", "DFS", "Ediron", "TT")]
	[InlineData("Unknown", "TT", "Garmetor", "DFS")]
	public void StartCorrectsASavedModelThatDoesNotFitItsBrand(string brand, string model, string expectedBrand, string expectedModel)
	{
		// The running app is kept, and Application.Current is set back to it in finally, so the
		// later tests keep it after the new App() below.
		var running = Application.Current;
		Preferences.Set("Brand", brand);
		Preferences.Set("Model", model);
		try
		{
			_ = new App();
			Assert.Equal(expectedBrand, Preferences.Get("Brand", ""));
			Assert.Equal(expectedModel, Preferences.Get("Model", ""));
		}
		finally
		{
			Application.Current = running;
			Preferences.Set("Brand", "Garmetor");
			Preferences.Set("Model", "DFS");
		}
	}

	[Fact]
	public void WindowSizeGivesTheLayoutSizesOfTheWorkedExample()
	{
		((IWindow)HostPlatform.Window).FrameChanged(new Rect(0, 0, 1110, 810));
		var resources = Application.Current!.Resources;

		Assert.Equal(1054.5, (double)resources["PageWidth"]);
		Assert.Equal(670d, (double)resources["PageHeight"]);
		Assert.Equal(650d, (double)resources["ContentHeight"]);
		Assert.Equal(507d, (double)resources["ContentWidth"]);
		Assert.Equal(1054.5, DisplayInfoModel.DisplayInfo["ChartWidth"]);
	}

	[Fact]
	public void WindowOnAScaledFullHdDisplayFitsBetweenItsLimits()
	{
		var running = Application.Current;
		var display = HostPlatform.Display.MainDisplayInfo;
		// 1920 by 1080 at 175 % is 1097 by 617 units: narrower than 1110 and shorter than 840.
		HostPlatform.Display.MainDisplayInfo = new(1920, 1080, 1.75, DisplayOrientation.Landscape, DisplayRotation.Rotation0);
		try
		{
			var window = (Window)((IApplication)new App()).CreateWindow(null);
			// The width limit is the full 1097 units, and the height limit is 587, which is 30
			// below the display's 617.
			Assert.Equal((1097d, 587d), (window.MaximumWidth, window.MaximumHeight));
			Assert.True(window.MinimumWidth <= window.Width && window.Width <= window.MaximumWidth);
			Assert.True(window.MinimumHeight <= window.Height && window.Height <= window.MaximumHeight);
		}
		finally
		{
			Application.Current = running;
			HostPlatform.Display.MainDisplayInfo = display;
		}
	}

	[Fact]
	public void AnUnknownThemeFallsBackToLight()
	{
		// "Purple" is not a theme; finally saves Light and applies it again for the later tests.
		Preferences.Set("Theme", "Purple");
		try
		{
			App.SetTheme();
			Assert.IsType<LightTheme>(Application.Current!.Resources.MergedDictionaries.Single());
		}
		finally
		{
			Preferences.Set("Theme", "Light");
			App.SetTheme();
		}
	}

	[Fact]
	public void ToastsShowOneAfterAnotherInTheirOrder()
	{
		// On the UI thread, as the pages run their toasts, so that Settle runs them and nothing else does.
		SynchronizationContext.SetSynchronizationContext(HostPlatform.Context);
		var toast = new ToastView();
		var shown = new List<string>();
		toast.PropertyChanged += (s, e) =>
		{
			if (e.PropertyName == nameof(VisualElement.IsVisible) && toast.IsVisible)
				shown.Add(((Label)((Border)toast.Content).Content).Text);
		};

		// Queued back to back; the handler records each text when the toast becomes visible, so
		// the list gives the order of showing.
		toast.EnqueueToast("first", 100, 50);
		toast.EnqueueToast("second", 100, 0);
		// Waits until both texts have been shown and the toast is hidden again, or 1000 ms have
		// passed.
		app.Settle(1000, () => shown.Count == 2 && !toast.IsVisible);

		Assert.Equal(["first", "second"], shown);
		Assert.False(toast.IsVisible);
	}
}
