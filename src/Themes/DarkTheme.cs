namespace JalmeRio.Themes;

/// <summary>
/// The colours of the dark theme, under the same keys as LightTheme.
/// </summary>
public class DarkTheme : ResourceDictionary
{
	/// <summary>
	/// Must define every key that LightTheme defines, or dynamic setters pointing at a missing key
	/// stay unresolved. Values that App.Styles reads through SetStatic are fixed from LightTheme at
	/// startup and do not follow a switch to this theme.
	/// </summary>
	public DarkTheme()
	{
		Add("PrimaryColor", Color.FromArgb("#90CAF9"));
		Add("PrimaryDark", Color.FromArgb("#42A5F5"));
		Add("PrimaryBackground", Color.FromArgb("#121212"));
		Add("PrimaryText", Color.FromArgb("#F5F5F5"));
		Add("TertiaryColor", Color.FromArgb("#121212"));
		Add("LightBackground", Color.FromArgb("#1E1E1E"));
		Add("CardBackground", Color.FromArgb("#2A2A2A"));
		Add("ShadowColor", Color.FromArgb("#000000"));
		Add("LabelText", Color.FromArgb("#F5F5F5"));
		Add("White", Color.FromArgb("#FFFFFF"));
		Add("Gray200", Color.FromArgb("#404040"));
		Add("Gray300", Color.FromArgb("#6E6E6E"));
		Add("Gray400", Color.FromArgb("#808080"));
		Add("Gray500", Color.FromArgb("#9E9E9E"));
		Add("Gray900", Color.FromArgb("#F5F5F5"));
		Add("Blue100Accent", Color.FromArgb("#1E3A5F"));
		Add("Blue300Accent", Color.FromArgb("#42A5F5"));
		Add("TabText", Color.FromArgb("#9E9E9E"));
		Add("TabTextActive", Color.FromArgb("#90CAF9"));
		Add("Icon", Color.FromArgb("#90CAF9"));
		Add("IconSelected", Color.FromArgb("#121212"));
	}
}
