using JalmeRio.Resources.Strings;

namespace JalmeRio.Resources.Texts;

/// <summary>
/// Static texts for XAML's x:Static.
/// </summary>
public static class ResWrapper
{
	public static string zip_generate_log_file => AppResources.zip_generate_log_file;
}
