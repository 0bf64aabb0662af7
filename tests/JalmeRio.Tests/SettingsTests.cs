/*
 * Checks the Settings page of the shared app: that brand, theme and language choices are saved to
 * Preferences and reach other pages, and that bad values are refused or shown as a default. Each
 * test that changes a setting puts the default back in finally, because every later test in the
 * collection sees the same app and preferences.
 */
using JalmeRio.Host;
using JalmeRio.Themes;
using JalmeRio.ViewModels;
using JalmeRio.Views;

namespace JalmeRio.Tests;

[Collection("app")]
public class SettingsTests(AppFixture app)
{
	private SettingsViewModel OpenSettings()
	{
		app.GoTo("SettingsButton");
		// Both types are asserted, so landing on another page or view model fails here instead of
		// later.
		return Assert.IsType<SettingsViewModel>(Assert.IsType<SettingsPage>(app.Page).BindingContext);
	}

	[Fact]
	public void ChoosingATorqueBrandSavesItsModelAndSwitchesEveryPageToTorqueMode()
	{
		OpenSettings();
		try
		{
			TextScreen.Enter(TextScreen.Find(app.Page, "BrandCombo"), "Ediron");
			app.Settle();

			Assert.Equal(("Ediron", "TT"), (Preferences.Get("Brand", ""), Preferences.Get("Model", "")));
			// After the brand switch, the model list holds only TT and TT is selected.
			Assert.Contains("ModelCombo: <TT> of TT", TextScreen.Render(app.Page));
			app.Tap("AboutButton");
			var about = TextScreen.Render(app.Page);
			Assert.Contains("TorqueDataButton", about);
			Assert.DoesNotContain("LiveGraphButton", about);
		}
		finally
		{
			// Put back through the view model, so that the later tests in the shared app are in
			// force mode with Garmetor.
			OpenSettings().SelectedBrand = "Garmetor";
			app.Settle();
		}
	}

	[Fact]
	public void ThemeSwitchAppliesAndSavesTheDarkTheme()
	{
		OpenSettings();
		try
		{
			app.Tap("ThemeSwitch");

			Assert.Equal("Dark", Preferences.Get("Theme", ""));
			// Single: the dark theme replaces the light one; it is not added beside it.
			Assert.IsType<DarkTheme>(Application.Current!.Resources.MergedDictionaries.Single());
			var title = (Label)TextScreen.Find(app.Page, "Settings");
			Assert.Equal(new DarkTheme()["LightBackground"], title.TextColor);
			Assert.Contains("Dark mode", TextScreen.Render(app.Page));
		}
		finally
		{
			OpenSettings().ApplyTheme("Light");
		}
	}

	[Fact]
	public void ChoosingGermanTranslatesEveryPageAndIsSaved()
	{
		OpenSettings();
		try
		{
			TextScreen.Enter(TextScreen.Find(app.Page, "LanguageCombo"), "Deutsch");
			app.Settle();

			Assert.Equal("de", Preferences.Get("Language", ""));
			Assert.Contains("Sprache wählen", TextScreen.Render(app.Page));
			app.Tap("AboutButton");
			Assert.Contains("Alle Rechte vorbehalten.", TextScreen.Render(app.Page));
		}
		finally
		{
			var settings = OpenSettings();
			settings.SelectedLanguage = settings.LanguageList[0];
		}
	}

	[Fact]
	public void AnUnknownSavedLanguageShowsAsEnglish()
	{
		var settings = OpenSettings();
		// "xx" is not a code in the language list.
		Preferences.Set("Language", "xx");
		try
		{
			Assert.Equal("en", settings.SelectedLanguage.Code);
		}
		finally
		{
			Preferences.Set("Language", "en");
		}
	}

	[Fact]
	public void AModelTheBrandDoesNotMakeIsRefused()
	{
		var settings = OpenSettings();
		// TT is an Ediron model; the brand is Garmetor, so the saved model stays DFS.
		settings.SelectedModel = "TT";

		Assert.Equal("DFS", Preferences.Get("Model", ""));
	}
}
