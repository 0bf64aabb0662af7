// Stand-in for CommunityToolkit.Maui (not served here): the members the app calls. The status bar
// and icon tint behaviours only keep their settings (there is no renderer); FileSaver writes into
// the host's data folder and says where.
using System.Globalization;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui.Core
{
	public enum StatusBarStyle { Default, LightContent, DarkContent }
}

namespace CommunityToolkit.Maui.Behaviors
{
	using CommunityToolkit.Maui.Core;

	public class StatusBarBehavior : Behavior<Page>
	{
		public static readonly BindableProperty StatusBarColorProperty = BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent);
		public static readonly BindableProperty StatusBarStyleProperty = BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior), StatusBarStyle.Default);

		public Color StatusBarColor { get => (Color)GetValue(StatusBarColorProperty); set => SetValue(StatusBarColorProperty, value); }
		public StatusBarStyle StatusBarStyle { get => (StatusBarStyle)GetValue(StatusBarStyleProperty); set => SetValue(StatusBarStyleProperty, value); }
	}

	public class IconTintColorBehavior : Behavior<View>
	{
		public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

		public Color? TintColor { get => (Color?)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
	}
}

namespace CommunityToolkit.Maui.Converters
{
	public class InvertedBoolConverter : IValueConverter
	{
		/// <summary>
		/// Anything that is not a bool, null included, passes through unchanged in this stub; the
		/// toolkit's converter throws an ArgumentException for such input unless its exceptions are
		/// suppressed.
		/// </summary>
		public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : value;

		public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : value;
	}
}

namespace CommunityToolkit.Maui.Storage
{
	public record FileSaverResult(string? FilePath, Exception? Exception)
	{
		public bool IsSuccessful => Exception == null;

		public void EnsureSuccess()
		{
			if (Exception != null)
				throw Exception;
		}
	}

	public interface IFileSaver
	{
		Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default);
	}

	/// <summary>Saves into the folder "Saved" under the app data folder, where a picker would ask.</summary>
	public static class FileSaver
	{
		public static IFileSaver Default { get; } = new FileSaverImplementation();
	}

	sealed class FileSaverImplementation : IFileSaver
	{
		public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken)
		{
			try
			{
				var folder = Path.Combine(FileSystem.Current.AppDataDirectory, "Saved");
				Directory.CreateDirectory(folder);
				var path = Path.Combine(folder, fileName);
				await using (var file = File.Create(path))
					await stream.CopyToAsync(file, cancellationToken);
				Console.WriteLine($"[file saver] saved {path}");
				return new FileSaverResult(path, null);
			}
			catch (Exception ex)
			{
				return new FileSaverResult(null, ex);
			}
		}
	}
}
