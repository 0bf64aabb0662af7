/*
 * Sets up the app at startup and keeps its layout metrics current. The constructor fills in any
 * missing preferences, forces the stored brand and model into a pair listed in the model table,
 * then applies the saved theme and culture. Each of those steps raises its matching static event.
 * CreateWindow sizes the first window from the main display. It and the resize handler both feed
 * CalculateControlSizes, which writes page, content and chart sizes into the app resources and
 * into DisplayInfoModel.
 */
using JalmeRio.Services;
using JalmeRio.Themes;
using Syncfusion.Licensing;
using System.Globalization;

namespace JalmeRio
{
    public partial class App : Application
    {
        /// <summary>
        /// Each brand maps to its allowed models. ValidateModel reads element 0 as the fallback, so
        /// every array must have at least one entry.
        /// </summary>
        private static readonly Dictionary<string, string[]> _models = new Dictionary<string, string[]>
        {
            { "Garmetor", new[] { "DFS" } },
            { "Ediron", new[] { "TT" } }
        };

        public static IReadOnlyDictionary<string, string[]> DeviceModels => _models;

        /// <summary>
        /// These events are static, so any subscriber stays referenced until it unsubscribes.
        /// </summary>
        public static event Action? WindowSizeChanged;
        public static event Action? ThemeChanged;
        public static event Action? LanguageChanged;
        public static event Action? DeviceChanged;

        public App()
        {
            // Syncfusion Register License
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            InitializeComponent();
            // Defaults must exist before SetTheme and SetLocalization read Theme and Language.
            SetDefaultPreferences();
            SetTheme();
            SetLocalization();
        }

        private static void SetDefaultPreferences()
        {
            // Set default theme
            if (!Preferences.ContainsKey("Theme"))
                Preferences.Set("Theme", "Light");

            // Set default locale
            if (!Preferences.ContainsKey("Language"))
                Preferences.Set("Language", "en");

            // Upper & Lower Limit
            if (!Preferences.ContainsKey("UpperLimit"))
                Preferences.Set("UpperLimit", 0.0);

            if (!Preferences.ContainsKey("LowerLimit"))
                Preferences.Set("LowerLimit", 0.0);

            if (!Preferences.ContainsKey("EnableLimits"))
                Preferences.Set("EnableLimits", false);

            // Selected Direction
            if (!Preferences.ContainsKey("SelectedDirection"))
                Preferences.Set("SelectedDirection", "Tension");

            if (!Preferences.ContainsKey("Brand"))
                Preferences.Set("Brand", "Garmetor");

            if (!Preferences.ContainsKey("Model"))
                Preferences.Set("Model", "DFS");

            // Runs after the Brand and Model defaults, so both keys hold a value even on first
            // launch.
            ValidateModel();

            if (!Preferences.ContainsKey("IsUSBConnection"))
                Preferences.Set("IsUSBConnection", true);
        }

        private static void ValidateModel()
        {
            var brand = Preferences.Get("Brand", "Garmetor");
            var model = Preferences.Get("Model", "DFS");

            // A known brand with an unlisted model keeps the brand and takes its first model. For
            // example, Brand "Ediron" with Model "DFS" becomes Model "TT". An unknown brand resets
            // both keys to the Garmetor and DFS pair.
            if (_models.ContainsKey(brand))
            {
                if (!_models[brand].Contains(model))
                    Preferences.Set("Model", _models[brand][0]);
            }
            else
            {
                Preferences.Set("Brand", "Garmetor");
                Preferences.Set("Model", "DFS");
            }
        }

        public static void SetTheme()
        {
            // Returns without applying a theme or raising ThemeChanged when no Application exists.
            if (Microsoft.Maui.Controls.Application.Current == null)
                return;

            var theme = Preferences.Get("Theme", "Light");
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;

            // Clearing removes every merged dictionary, not only the old theme, so only the new
            // theme dictionary remains.
            mergedDictionaries.Clear();

            switch (theme)
            {
                case "Dark":
                    mergedDictionaries.Add(new DarkTheme());
                    break;

                case "Light":
                // Any stored value other than "Dark" falls back to the light theme.
                default:
                    mergedDictionaries.Add(new LightTheme());
                    break;
            }

            ThemeChanged?.Invoke();
        }

        public static void DeviceConfigChanged()
        {
            DeviceChanged?.Invoke();
        }

        public static void SetLocalization()
        {
            var lang = Preferences.Get("Language", "en");
            // "en" maps to the invariant culture. Any other name builds a CultureInfo, which
            // throws CultureNotFoundException for a name .NET does not recognise.
            var culture = lang == "en"
                ? CultureInfo.InvariantCulture
                : new CultureInfo(lang);

            LocalizationService.Instance.SetCulture(culture);
            LanguageChanged?.Invoke();
        }

        private static Tuple<double, double, string> GetDisplayInfo()
        {
            // Converts the main display's pixel size to device-independent units by dividing by
            // the display density.
            var displayInfo = DeviceDisplay.Current.MainDisplayInfo;

            var density = displayInfo.Density;
            var deviceOrientation = displayInfo.Orientation;

            Models.DisplayInfoModel.Orientation = deviceOrientation.ToString();
            // A density of 0 becomes 1 so the divisions below never divide by zero. A 2560 by 1600
            // display at density 2 gives 1280 by 800.
            density = density == 0 ? 1 : density;
            double width = Math.Round(displayInfo.Width / density, 0);
            double height = Math.Round(displayInfo.Height / density, 0);

            // Width and height are swapped when the display reports Portrait or is taller than
            // wide.
            if (deviceOrientation == Microsoft.Maui.Devices.DisplayOrientation.Portrait || width < height)
            {
                var tempHeight = height;
                height = width;
                width = tempHeight;
            }

            return new Tuple<double, double, string>(width, height, deviceOrientation.ToString());
        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            var window = new Window(new AppShell());

            // Item1 and Item2 are the width and height returned by GetDisplayInfo.
            var DisplayInfo = GetDisplayInfo();

            // On a display smaller than 1110 by 840 the size and minimum shrink to the maximum
            // below, so the limits never contradict each other.
            window.Width = Math.Min(1110, DisplayInfo.Item1);
            // Subtracting 30 from the display height matches the maximum below. On a 1920 by 1080
            // display the window becomes 1110 by 810, with a maximum of 1920 by 1050.
            window.Height = Math.Min(810, DisplayInfo.Item2 - 30);
            window.MinimumWidth = window.Width;
            window.MinimumHeight = window.Height;

            window.MaximumWidth = DisplayInfo.Item1;
            window.MaximumHeight = DisplayInfo.Item2 - 30;

            // The resources are filled before the first page reads them, using the window's
            // starting size.
            CalculateControlSizes(window.Width, window.Height, "Landscape");

            window.SizeChanged += OnWindowSizeChanged;

            return window;
        }

        private void OnWindowSizeChanged(object? sender, EventArgs e)
        {
            if (sender is Window window)
            {
                var actualWidth = Math.Round(window.Width, 0);
                var actualHeight = Math.Round(window.Height, 0);
                // The larger side is always passed as the width, so the layout is always computed
                // as landscape.
                var orientation = actualWidth >= actualHeight ? "Landscape" : "Portrait";

                if (orientation == "Portrait" || actualWidth < actualHeight)
                {
                    var tempActualHeight = actualHeight;
                    actualHeight = actualWidth;
                    actualWidth = tempActualHeight;
                }

                CalculateControlSizes(actualWidth, actualHeight, "Landscape");
            }

            // Raised even when the sender is not a Window, in which case no sizes are
            // recalculated.
            WindowSizeChanged?.Invoke();
        }

        private static void CalculateControlSizes(double widthDP, double heightDP, string orientation)
        {
            // Page height leaves 40 units for the navigation title row set below.
            double pageWidth = GeneralService.PercentOf(widthDP, 95);
            double pageHeight = heightDP - 40;

            if (orientation == "Landscape")
            {
                pageWidth = pageWidth < 1000 ? 1000 : pageWidth;
            }
            else
            {
                pageWidth = pageWidth < 600 ? 600 : pageWidth;
            }

            // An example with a window height of 810: the page height is 770, the content height
            // 670 and the stacked content height 650. Content height never drops below 600.
            double contentHeight = pageHeight - 100;
            contentHeight = contentHeight < 600 ? 600 : contentHeight;
            double contentHeightStack = contentHeight - 20;
            double minContentWidth = orientation == "Landscape" ? Math.Round(pageWidth / 2, 0) : pageWidth;
            // Half the page width is capped at 830, otherwise it is reduced by 20. A landscape
            // page width of 1000 gives 480, and a width of 1800 gives 830.
            minContentWidth = minContentWidth > 850 ? 830 : minContentWidth - 20;
            double displayWidth = orientation == "Landscape" ? pageWidth : contentHeight;

            // This overwrites the device orientation that GetDisplayInfo stored earlier.
            Models.DisplayInfoModel.Orientation = orientation;
            Models.DisplayInfoModel.DisplayInfo["PageWidth"] = pageWidth;
            Models.DisplayInfoModel.DisplayInfo["ChartWidth"] = displayWidth;

            // The resource writes are skipped when no Application exists, but DisplayInfoModel is
            // still updated.
            if (Application.Current != null)
            {
                Application.Current.Resources["PageWidth"] = pageWidth;
                Application.Current.Resources["PageHeight"] = contentHeight;
                Application.Current.Resources["ContentWidth"] = minContentWidth;
                Application.Current.Resources["ContentHeight"] = contentHeightStack;
                Application.Current.Resources["ChartWidth"] = displayWidth;
                Application.Current.Resources["NavTitleHeight"] = new GridLength(40);
            }
        }

        /// <summary>
        /// OnSleep and OnResume only call the base implementation.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

    }
}
