using System;
using JalmeRio.Services;
using JalmeRio.Services.Device;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Inputs;
using Serilog;
using Microsoft.Extensions.Logging;
using JalmeRio.Enums;
using Syncfusion.Maui.DataGrid;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Alerts;
using JalmeRio.ViewModels.Records;
using Syncfusion.Maui.Charts;
using JalmeRio.Report.PDF;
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

    public ForceDataPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// MemberNotNull tells the nullable analysis that every listed field is assigned here, so the
    /// constructor's call leaves no non-nullable field unset.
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

    /// <summary>
    /// Page resources are checked first, so a page-level key shadows an application-level key of
    /// the same name. If neither dictionary has the key, the application dictionary indexer throws
    /// rather than returning null.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current!.Resources[key];
    }

    /// <summary>
    /// Uses the markup extension from code instead of XAML. It is handed no service provider, so
    /// the returned binding comes from Name alone.
    /// </summary>
    private static BindingBase Translate(string name)
    {
        // A new instance is created on each call, so every bound property gets its own binding.
        var translateService = new TranslateService();
        translateService.Name = name;
        return ((IMarkupExtension<BindingBase>)translateService).ProvideValue(null!);
    }

    private void ExportDataCheckBox_StateChanged(object? sender, StateChangedEventArgs e)
    {
    }

    private void ExportChartCheckBox_StateChanged(object? sender, StateChangedEventArgs e)
    {
    }

    private void PopupSaveButton_Clicked(object? sender, EventArgs e)
    {
        ForcePopup.IsVisible = false;
    }

    private void PopupCancelButton_Clicked(object? sender, EventArgs e)
    {
        ForcePopup.IsVisible = false;
    }
}
