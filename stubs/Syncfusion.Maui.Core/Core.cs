// Stand-in for Syncfusion.Maui.Core and Syncfusion.Licensing (a paid library that is not served
// here): the members the app calls, as plain MAUI views with no renderer.
namespace Syncfusion.Maui.Core
{
	public enum AnimationType { CircularMaterial, HorizontalPulsingBox }

	public class SfBusyIndicator : View
	{
		public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(SfBusyIndicator), AnimationType.CircularMaterial);
		public static readonly BindableProperty IndicatorColorProperty = BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(SfBusyIndicator));
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator));
		public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(SfBusyIndicator), false);
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator));

		public AnimationType AnimationType { get => (AnimationType)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }
		public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
		public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
	}
}

namespace Syncfusion.Licensing
{
	/// <summary>
	/// Keeps the key it is given. No key is valid here, so, as the library does with a key that is
	/// not valid, it says once on the screen that the controls run without a valid licence.
	/// </summary>
	public static class SyncfusionLicenseProvider
	{
		private static bool _noticeShown;

		public static string? RegisteredKey { get; private set; }

		public static void RegisterLicense(string key)
		{
			RegisteredKey = key;
			if (_noticeShown)
				return;
			_noticeShown = true;
			Console.WriteLine("[licence] The Syncfusion controls run without a valid licence key.");
		}
	}
}
