namespace JalmeRio.Themes;

/// <summary>
/// The colours of the light theme, under the keys the styles and views look up.
/// </summary>
public class LightTheme : ResourceDictionary
{
	/// <summary>
	/// App.Styles merges this first and then reads PrimaryColor, Blue300Accent, Blue100Accent and
	/// PrimaryDark directly. Renaming or removing one of those keys therefore fails at startup
	/// instead of leaving a style blank.
	/// </summary>
	public LightTheme()
	{
		Add("PrimaryColor", Color.FromArgb("#1565C0"));
		Add("PrimaryDark", Color.FromArgb("#0D47A1"));
		Add("PrimaryBackground", Color.FromArgb("#FFFFFF"));
		Add("PrimaryText", Color.FromArgb("#212121"));
		Add("TertiaryColor", Color.FromArgb("#FFFFFF"));
		Add("LightBackground", Color.FromArgb("#F5F7FA"));
		Add("CardBackground", Color.FromArgb("#FFFFFF"));
		Add("ShadowColor", Color.FromArgb("#000000"));
		Add("LabelText", Color.FromArgb("#212121"));
		Add("White", Color.FromArgb("#FFFFFF"));
		Add("Gray200", Color.FromArgb("#C8C8C8"));
		Add("Gray300", Color.FromArgb("#ACACAC"));
		Add("Gray400", Color.FromArgb("#919191"));
		Add("Gray500", Color.FromArgb("#6E6E6E"));
		Add("Gray900", Color.FromArgb("#212121"));
		Add("Blue100Accent", Color.FromArgb("#BBDEFB"));
		Add("Blue300Accent", Color.FromArgb("#64B5F6"));
		Add("TabText", Color.FromArgb("#6E6E6E"));
		Add("TabTextActive", Color.FromArgb("#1565C0"));
		Add("Icon", Color.FromArgb("#1565C0"));
		Add("IconSelected", Color.FromArgb("#FFFFFF"));
	}
}
