/*
 * Builds this page's whole visual tree in code and binds it to a ForceDataViewModel: a title bar,
 * a navigation bar, a content host holding a ForceDataLayout, an export popup and a toast view.
 * While the page is shown, it listens to the view model's ContentAction and PageAction events.
 * Content actions are passed to the layout, and page actions show toasts or open the popup.
 * Appearing and navigation each defer their work by 50 ms, and content is rebuilt only on first
 * display or after a device, theme or language change. The popup's checkboxes decide whether Save
 * is enabled, and saving runs the ticked exports and then resets the popup.
 */
using System;
using JalmeRio.Services;
using JalmeRio.Services.Device;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Inputs;
using Serilog;
using Microsoft.Extensions.Logging;
using JalmeRio.Enums;
using Syncfusion.Maui.DataGrid;
using JalmeRio.ViewModels.Records;
using Syncfusion.Maui.Charts;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Primitives;
using AppTheme = Microsoft.Maui.ApplicationModel.AppTheme;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.Buttons;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.Xaml;
using JalmeRio.ViewControls;
using JalmeRio.ViewControls.ForceControls;
using JalmeRio.Resources.Strings;


namespace JalmeRio.Views;

public partial class ForceDataPage : ContentPage, IDisposable
{
    private SfButton MD_NavToggle;
    private VerticalStackLayout FD_NavToolbar;
    private SfButton ConnectionButton;
    private SfButton ForceDataButton;
    private SfButton LiveGraphButton;
    private SfButton SettingsButton;
    private SfButton AboutButton;
    private Microsoft.Maui.Controls.ContentView ForceDataContent;
    private Grid ForcePopup;
    private SfCheckBox ExportDataCheckBox;
    private SfCheckBox ExportChartCheckBox;
    private SfButton PopupSaveButton;
    private SfButton PopupCancelButton;
    private ToastView ForceToast;

    /// <summary>
    /// Set as BindingContext, so every string binding and command path on the page resolves against
    /// this view model.
    /// </summary>
    private readonly ForceDataViewModel _fdViewModel;
    /// <summary>
    /// Created once per page and kept for its lifetime; every content action and the chart save go
    /// to this one instance.
    /// </summary>
    private readonly ForceDataLayout _layout = new();
    /// <summary>
    /// Stays false until the first deferred navigation callback finishes, so the first display runs
    /// every refresh whatever the change flags say.
    /// </summary>
    private bool _init;
    private bool _disposed;

    public ForceDataPage(ForceDataViewModel forceDataViewModel)
    {
        // Must run first, because it assigns ForceDataContent and the other fields used just
        // below.
        InitializeComponent();
        _fdViewModel = forceDataViewModel;
        BindingContext = _fdViewModel;
        ForceDataContent.Content = _layout;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Handlers are attached here and detached in OnDisappearing, so events reach the page only
        // while it is shown.
        _fdViewModel.ContentAction += FdViewModelContentAction;
        _fdViewModel.PageAction += FdViewModelPageAction;

        // Deferred like the other data pages, so the page is shown before its content is rebuilt.
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), () =>
        {
            _fdViewModel.StartWindowHandler();
            // The flag is cleared before the rebuild, and the rebuild runs only on first display
            // or after a device change.
            if (!_init || _fdViewModel.DeviceChanged) { _fdViewModel.DeviceChanged = false; _fdViewModel.UpdateDeviceContent(); }
        });
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(50), () =>
        {
            if (!_init || _fdViewModel.ThemeChanged)
            {
                _fdViewModel.ThemeChanged = false;
                FdViewModelContentAction((int)DataViewModel.ContentActions.SetUnitLabels);
                FdViewModelContentAction((int)DataViewModel.ContentActions.SetTorqueContentView);
                FdViewModelContentAction((int)DataViewModel.ContentActions.SetTargetLineColour,
                    _fdViewModel.Limits.EnableLimits ? [Colors.Black] : [(Color)Application.Current!.Resources["LabelText"]]);
            }
            if (!_init || _fdViewModel.LanguageChanged)
            {
                _fdViewModel.LanguageChanged = false;
                FdViewModelContentAction((int)DataViewModel.ContentActions.SetChartContentView);
                FdViewModelContentAction((int)DataViewModel.ContentActions.SetChartLabels);
            }
            // Stats are recalculated on every navigation, and in portrait the navigation bar is
            // toggled each time.
            _fdViewModel.CalculateStats(true);
            if (!_fdViewModel.IsLandscape) { _fdViewModel.ToggleNavBar(); }
            // Set only after the refreshes above, so later navigations skip any refresh whose flag
            // is unset.
            _init = true;
            GeneralService.PopPrevious();
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Called directly on the layout, so it works regardless of the subscription being removed
        // afterwards.
        FdViewModelContentAction((int)DataViewModel.ContentActions.UpdateChartData, [0]);
        _fdViewModel.StopWindowHandler();
        _fdViewModel.ContentAction -= FdViewModelContentAction;
        _fdViewModel.PageAction -= FdViewModelPageAction;
        _fdViewModel.IsBusy = false;
    }

    private void FdViewModelContentAction(int act, object[]? args = null) => _layout.SendAction(act, args);

    private void FdViewModelPageAction(int act, object[] args)
    {
        switch (act)
        {
            case (int)DataViewModel.PageActions.DisplayToast:
                // The toast is shown only when there are at least three arguments of types string,
                // int and int; any other shape is ignored.
                if (args.Length >= 3 && args[0] is string message && args[1] is int duration && args[2] is int delay)
                    ForceToast.EnqueueToast(message, duration, delay);
                break;
            case (int)DataViewModel.PageActions.DisplayPopup:
                // Refreshed before showing, so Save matches whatever the checkboxes currently
                // hold.
                EnableSave();
                ForcePopup.IsVisible = true;
                ForcePopup.InputTransparent = false;
                break;
        }
    }

    public void Dispose()
    {
        if (_disposed)
            return;
        _fdViewModel.ContentAction -= FdViewModelContentAction;
        _fdViewModel.PageAction -= FdViewModelPageAction;
        _disposed = true;
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Tells the compiler that every listed field is assigned here, which lets them be declared
    /// non-nullable.
    /// </summary>
    [MemberNotNull(nameof(MD_NavToggle), nameof(FD_NavToolbar), nameof(ConnectionButton), nameof(ForceDataButton),
        nameof(LiveGraphButton), nameof(SettingsButton), nameof(AboutButton), nameof(ForceDataContent),
        nameof(ForcePopup), nameof(ExportDataCheckBox), nameof(ExportChartCheckBox), nameof(PopupSaveButton),
        nameof(PopupCancelButton), nameof(ForceToast))]
    private void InitializeComponent()
    {
        Shell.SetPresentationMode(this, PresentationMode.NotAnimated);
        Behaviors.Add(new StatusBarBehavior
        {
            StatusBarColor = Colors.Transparent,
            StatusBarStyle = StatusBarStyle.Default
        });

        // === Page grid ===
        var rootGrid = new Grid();
        rootGrid.SetValue(VisualElement.StyleProperty, FindStaticResource("contentGrid"));
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)FindStaticResource("NavTitleHeight") });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        var navColumn = new ColumnDefinition();
        navColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("NavBarWidth"));
        rootGrid.ColumnDefinitions.Add(navColumn);
        rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        // === Title bar ===
        var titleGrid = new Grid();
        titleGrid.SetDynamicResource(VisualElement.StyleProperty, "NavTitleGrid");

        MD_NavToggle = new SfButton { StyleId = "MD_NavToggle" };
        MD_NavToggle.SetBinding(SfButton.CommandProperty, new Binding("ToggleNavBarCommand"));
        MD_NavToggle.SetValue(VisualElement.StyleProperty, FindStaticResource("navToggleButton"));
        MD_NavToggle.SetValue(SfButton.ContentProperty, new DataTemplate(LoadNavToggleTemplate));
        titleGrid.Children.Add(MD_NavToggle);

        var titleLabel = new Label();
        titleLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("navTitleLabel"));
        titleLabel.SetBinding(Label.TextProperty, Translate("memory_data"));
        titleGrid.Children.Add(titleLabel);
        rootGrid.Children.Add(titleGrid);

        // === Navigation bar ===
        var navBarGrid = new Grid();
        navBarGrid.SetValue(VisualElement.StyleProperty, FindStaticResource("NavBarGrid"));
        navBarGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("NavBarVisible"));

        FD_NavToolbar = new VerticalStackLayout
        {
            StyleId = "FD_NavToolbar",
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(FD_NavToolbar, 0);

        ConnectionButton = new SfButton { StyleId = "ConnectionButton" };
        ConnectionButton.SetBinding(SfButton.CommandProperty, new Binding("NavigationHandlerCommand"));
        ConnectionButton.SetValue(SfButton.CommandParameterProperty, NavigationTargets.ConnectionPage);
        ConnectionButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        ConnectionButton.SetValue(SfButton.TextProperty, "\uE8AC");
        ConnectionButton.SetBinding(ToolTipProperties.TextProperty, Translate("device_connection"));
        ConnectionButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadConnectionTemplate));
        FD_NavToolbar.Children.Add(ConnectionButton);

        ForceDataButton = new SfButton { StyleId = "ForceDataButton" };
        ForceDataButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButtonSelected");
        ForceDataButton.SetBinding(ToolTipProperties.TextProperty, Translate("memory_data"));
        ForceDataButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadForceDataTemplate));
        FD_NavToolbar.Children.Add(ForceDataButton);

        LiveGraphButton = new SfButton { StyleId = "LiveGraphButton" };
        LiveGraphButton.SetBinding(SfButton.CommandProperty, new Binding("NavigationHandlerCommand"));
        LiveGraphButton.SetValue(SfButton.CommandParameterProperty, NavigationTargets.LiveGraphPage);
        LiveGraphButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        LiveGraphButton.SetBinding(ToolTipProperties.TextProperty, Translate("live_graph"));
        LiveGraphButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadLiveGraphTemplate));
        FD_NavToolbar.Children.Add(LiveGraphButton);
        navBarGrid.Children.Add(FD_NavToolbar);

        var bottomToolbar = new VerticalStackLayout { VerticalOptions = LayoutOptions.End };
        Grid.SetRow(bottomToolbar, 1);

        SettingsButton = new SfButton { StyleId = "SettingsButton" };
        SettingsButton.SetBinding(SfButton.CommandProperty, new Binding("NavigationHandlerCommand"));
        SettingsButton.SetValue(SfButton.CommandParameterProperty, NavigationTargets.SettingsPage);
        SettingsButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        SettingsButton.SetBinding(ToolTipProperties.TextProperty, Translate("settings"));
        SettingsButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadSettingsTemplate));
        bottomToolbar.Children.Add(SettingsButton);

        AboutButton = new SfButton { StyleId = "AboutButton" };
        AboutButton.SetBinding(SfButton.CommandProperty, new Binding("NavigationHandlerCommand"));
        AboutButton.SetValue(SfButton.CommandParameterProperty, NavigationTargets.AboutPage);
        AboutButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        AboutButton.SetBinding(ToolTipProperties.TextProperty, Translate("about_jalmerio"));
        AboutButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadAboutTemplate));
        bottomToolbar.Children.Add(AboutButton);
        navBarGrid.Children.Add(bottomToolbar);
        rootGrid.Children.Add(navBarGrid);

        // === Content ===
        ForceDataContent = new Microsoft.Maui.Controls.ContentView { StyleId = "ForceDataContent" };
        ForceDataContent.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightBackground");
        Grid.SetRow(ForceDataContent, 1);
        Grid.SetColumn(ForceDataContent, 1);
        rootGrid.Children.Add(ForceDataContent);

        // === Popup ===
        ForcePopup = new Grid
        {
            StyleId = "ForcePopup",
            IsVisible = false,
            InputTransparent = true
        };
        Grid.SetRow(ForcePopup, 1);
        Grid.SetColumnSpan(ForcePopup, 2);
        Grid.SetRowSpan(ForcePopup, 2);
        ForcePopup.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupGrid"));

        var popupBorder = new Microsoft.Maui.Controls.Border();
        popupBorder.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupBorder"));

        var popupGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(0.5, GridUnitType.Star)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star))
        };

        var popupTitle = new Label();
        Grid.SetRow(popupTitle, 0);
        Grid.SetColumnSpan(popupTitle, 2);
        popupTitle.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupTitle"));
        popupTitle.SetBinding(Label.TextProperty, Translate("export_memory"));
        popupGrid.Children.Add(popupTitle);

        var optionsGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(0.2, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star)),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star))
        };
        Grid.SetRow(optionsGrid, 1);
        Grid.SetColumnSpan(optionsGrid, 2);

        ExportDataCheckBox = new SfCheckBox { StyleId = "ExportDataCheckBox" };
        Grid.SetRow(ExportDataCheckBox, 0);
        Grid.SetColumn(ExportDataCheckBox, 0);
        ExportDataCheckBox.StateChanged += ExportDataCheckBox_StateChanged;
        ExportDataCheckBox.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupCheckbox"));
        optionsGrid.Children.Add(ExportDataCheckBox);

        var exportDataLabel = new Label();
        Grid.SetRow(exportDataLabel, 0);
        Grid.SetColumn(exportDataLabel, 1);
        exportDataLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupText"));
        exportDataLabel.SetBinding(Label.TextProperty, Translate("export_data"));
        optionsGrid.Children.Add(exportDataLabel);

        ExportChartCheckBox = new SfCheckBox { StyleId = "ExportChartCheckBox" };
        Grid.SetRow(ExportChartCheckBox, 1);
        Grid.SetColumn(ExportChartCheckBox, 0);
        ExportChartCheckBox.StateChanged += ExportChartCheckBox_StateChanged;
        ExportChartCheckBox.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupCheckbox"));
        optionsGrid.Children.Add(ExportChartCheckBox);

        var exportChartLabel = new Label();
        Grid.SetRow(exportChartLabel, 1);
        Grid.SetColumn(exportChartLabel, 1);
        exportChartLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupText"));
        exportChartLabel.SetBinding(Label.TextProperty, Translate("export_chart"));
        optionsGrid.Children.Add(exportChartLabel);
        popupGrid.Children.Add(optionsGrid);

        PopupSaveButton = new SfButton { StyleId = "PopupSaveButton" };
        Grid.SetRow(PopupSaveButton, 3);
        Grid.SetColumn(PopupSaveButton, 0);
        PopupSaveButton.Clicked += PopupSaveButton_Clicked;
        PopupSaveButton.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupButton"));
        PopupSaveButton.SetBinding(ToolTipProperties.TextProperty, Translate("save"));
        PopupSaveButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadSaveTemplate));
        popupGrid.Children.Add(PopupSaveButton);

        PopupCancelButton = new SfButton { StyleId = "PopupCancelButton" };
        Grid.SetRow(PopupCancelButton, 3);
        Grid.SetColumn(PopupCancelButton, 1);
        PopupCancelButton.Clicked += PopupCancelButton_Clicked;
        PopupCancelButton.SetValue(VisualElement.StyleProperty, FindStaticResource("PopupButton"));
        PopupCancelButton.SetBinding(ToolTipProperties.TextProperty, Translate("cancel"));
        PopupCancelButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadCancelTemplate));
        popupGrid.Children.Add(PopupCancelButton);

        popupBorder.Content = popupGrid;
        ForcePopup.Children.Add(popupBorder);
        rootGrid.Children.Add(ForcePopup);

        // === Toast ===
        ForceToast = new ToastView
        {
            StyleId = "ForceToast",
            InputTransparent = true,
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetRow(ForceToast, 1);
        Grid.SetColumn(ForceToast, 1);
        rootGrid.Children.Add(ForceToast);

        Content = rootGrid;
    }

    private object FindStaticResource(string key)
    {
        // Page resources are searched first, then application resources are used as the fallback.
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current!.Resources[key];
    }

    private static BindingBase Translate(string name)
    {
        // Turns a resource key into a binding through TranslateService, passing a null service
        // provider.
        return new TranslateService { Name = name }.ProvideValue(null!);
    }

    private void ExportDataCheckBox_StateChanged(object? sender, StateChangedEventArgs e)
    {
        EnableSave();
    }

    private void ExportChartCheckBox_StateChanged(object? sender, StateChangedEventArgs e)
    {
        EnableSave();
    }

    /// <summary>Save is enabled only while at least one export option is ticked.</summary>
    private void EnableSave()
    {
        // IsChecked is nullable, so comparing with true treats null as unticked. For example, data
        // ticked and chart unticked enables Save.
        PopupSaveButton.IsEnabled = ExportDataCheckBox.IsChecked == true || ExportChartCheckBox.IsChecked == true;
    }

    /// <summary>
    /// The data export is awaited before the chart export. Only the chart export is wrapped in
    /// try/catch and reports its outcome by toast.
    /// </summary>
    private async void PopupSaveButton_Clicked(object? sender, EventArgs e)
    {
        // Data export runs before chart export; the popup is reset afterwards either way.
        if (ExportDataCheckBox.IsChecked == true)
            await _fdViewModel.SaveDataAsync();

        if (ExportChartCheckBox.IsChecked == true)
        {
            try
            {
                await _layout.SaveChart();
                ForceToast.EnqueueToast(AppResources.tst_chart_saved, 3000, 500);
            }
            catch (Exception)
            {
                ForceToast.EnqueueToast(AppResources.err_saving_chart, 3000, 500);
            }
        }
        // Reuses the cancel logic to untick both boxes and hide the popup after saving.
        PopupCancelButton_Clicked(sender, e);
    }

    private void PopupCancelButton_Clicked(object? sender, EventArgs e)
    {
        ExportDataCheckBox.IsChecked = false;
        ExportChartCheckBox.IsChecked = false;
        PopupSaveButton.IsEnabled = false;
        ForcePopup.IsVisible = false;
        // Setting InputTransparent back to true keeps the hidden popup from intercepting touches
        // meant for the page beneath it.
        ForcePopup.InputTransparent = true;
    }

    /// <summary>
    /// Builds a fresh label each time a button's template is loaded, taking its style from
    /// application resources.
    /// </summary>
    private static Label NavIcon(string glyph, string styleKey) =>
        new() { Text = glyph, Style = (Style)Application.Current!.Resources[styleKey] };

    private object LoadConnectionTemplate() => NavIcon("\uE8AC", "navMenuLabel");

    private object LoadForceDataTemplate() => NavIcon("\uE322", "navMenuLabelActive");

    private object LoadLiveGraphTemplate() => NavIcon("\uE6E1", "navMenuLabel");

    private object LoadSettingsTemplate() => NavIcon("\uE8B8", "navMenuLabel");

    private object LoadAboutTemplate() => NavIcon("\uE88E", "navMenuLabel");

    private object LoadSaveTemplate() => NavIcon("\uE161", "IconButtonLabel");

    private object LoadCancelTemplate() => NavIcon("\uE5CD", "IconButtonLabel");
}
