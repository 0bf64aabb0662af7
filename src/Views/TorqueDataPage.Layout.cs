/*
 * Builds the torque data page's visual tree in code: a title bar, a collapsible side navigation
 * bar, a content area, a hidden export popup with two checkboxes, and a toast. Bindings resolve by
 * name against the page's binding context, and button clicks and checkbox changes go to handlers
 * in the other half of the partial class.
 */
namespace JalmeRio.Views;

using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using JalmeRio.Enums;
using JalmeRio.Services;
using JalmeRio.ViewControls;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;
using System;
using System.Threading.Tasks;

public partial class TorqueDataPage : ContentPage, IDisposable
{

    private SfButton TD_NavToggle = null!;
    private VerticalStackLayout TD_NavToolbar = null!;
    private SfButton ConnectionButton = null!;
    private SfButton TorqueDataButton = null!;
    private SfButton SettingsButton = null!;
    private SfButton AboutButton = null!;
    private ContentView TorqueDataContent = null!;
    private Grid TorquePopup = null!;
    private SfCheckBox ExportDataCheckBox = null!;
    private SfCheckBox ExportChartCheckBox = null!;
    private SfButton PopupSaveButton = null!;
    private SfButton PopupCancelButton = null!;
    private ToastView TorqueToast = null!;

    /// <summary>
    /// Children added later draw above earlier ones, so the popup and toast are added after the
    /// content to overlay it. Styles applied through SetDynamicResource follow resource changes;
    /// those set from GetResource are read only once.
    /// </summary>
    private void InitializeComponent()
    {

        Shell.SetPresentationMode(this, PresentationMode.NotAnimated);

        Behaviors.Add(new StatusBarBehavior
        {
            StatusBarColor = Colors.Transparent,
            StatusBarStyle = StatusBarStyle.Default
        });

        var contentGrid = new Grid
        {
            Style = GetResource<Style>("contentGrid")
        };

        contentGrid.RowDefinitions.Add(new RowDefinition(GetResource<GridLength>("NavTitleHeight")));
        contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

        var navColumn = new ColumnDefinition();
        navColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(nameof(TorqueDataViewModel.NavBarWidth)));
        contentGrid.ColumnDefinitions.Add(navColumn);
        contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        // Title bar
        var titleGrid = new Grid();
        titleGrid.SetDynamicResource(VisualElement.StyleProperty, "NavTitleGrid");

        TD_NavToggle = new SfButton
        {
            Style = GetResource<Style>("navToggleButton"),
            Content = new DataTemplate(LoadNavToggleTemplate)
        };
        TD_NavToggle.SetBinding(SfButton.CommandProperty, new Binding(nameof(TorqueDataViewModel.ToggleNavBarCommand)));
        titleGrid.Children.Add(TD_NavToggle);

        var titleLabel = new Label
        {
            Style = GetResource<Style>("navTitleLabel")
        };
        titleLabel.SetBinding(Label.TextProperty, Translate("memory_data"));
        titleGrid.Children.Add(titleLabel);

        contentGrid.Children.Add(titleGrid);

        // Navigation bar
        var navBarGrid = new Grid
        {
            Style = GetResource<Style>("NavBarGrid")
        };
        navBarGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TorqueDataViewModel.NavBarVisible)));

        TD_NavToolbar = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(TD_NavToolbar, 0);

        ConnectionButton = new SfButton
        {
            CommandParameter = NavigationTargets.ConnectionPage,
            Text = "\uE8AC",
            Content = new DataTemplate(LoadConnectionButtonTemplate)
        };
        ConnectionButton.SetBinding(SfButton.CommandProperty, new Binding(nameof(TorqueDataViewModel.NavigationHandlerCommand)));
        ConnectionButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        ConnectionButton.SetBinding(ToolTipProperties.TextProperty, Translate("device_connection"));
        TD_NavToolbar.Children.Add(ConnectionButton);

        TorqueDataButton = new SfButton
        {
            Text = "\uE0EE",
            Content = new DataTemplate(LoadTorqueDataButtonTemplate)
        };
        TorqueDataButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButtonSelected");
        TorqueDataButton.SetBinding(ToolTipProperties.TextProperty, Translate("memory_data"));
        TD_NavToolbar.Children.Add(TorqueDataButton);

        navBarGrid.Children.Add(TD_NavToolbar);

        var bottomNavStack = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(bottomNavStack, 1);

        SettingsButton = new SfButton
        {
            CommandParameter = NavigationTargets.SettingsPage,
            Content = new DataTemplate(LoadSettingsButtonTemplate)
        };
        SettingsButton.SetBinding(SfButton.CommandProperty, new Binding(nameof(TorqueDataViewModel.NavigationHandlerCommand)));
        SettingsButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        SettingsButton.SetBinding(ToolTipProperties.TextProperty, Translate("settings"));
        bottomNavStack.Children.Add(SettingsButton);

        AboutButton = new SfButton
        {
            CommandParameter = NavigationTargets.AboutPage,
            Content = new DataTemplate(LoadAboutButtonTemplate)
        };
        AboutButton.SetBinding(SfButton.CommandProperty, new Binding(nameof(TorqueDataViewModel.NavigationHandlerCommand)));
        AboutButton.SetDynamicResource(VisualElement.StyleProperty, "navMenuButton");
        AboutButton.SetBinding(ToolTipProperties.TextProperty, Translate("about_jalmerio"));
        bottomNavStack.Children.Add(AboutButton);

        navBarGrid.Children.Add(bottomNavStack);

        contentGrid.Children.Add(navBarGrid);

        // Page content
        TorqueDataContent = new ContentView();
        TorqueDataContent.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightBackground");
        Grid.SetRow(TorqueDataContent, 1);
        Grid.SetColumn(TorqueDataContent, 1);
        contentGrid.Children.Add(TorqueDataContent);

        // Export popup
        TorquePopup = new Grid
        {
            IsVisible = false,
            InputTransparent = true,
            Style = GetResource<Style>("PopupGrid")
        };
        Grid.SetRow(TorquePopup, 1);
        Grid.SetColumnSpan(TorquePopup, 2);
        Grid.SetRowSpan(TorquePopup, 2);

        var popupBorder = new Border
        {
            Style = GetResource<Style>("PopupBorder")
        };

        var popupContentGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(0.5, GridUnitType.Star)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star))
        };

        var popupTitle = new Label
        {
            Style = GetResource<Style>("PopupTitle")
        };
        Grid.SetRow(popupTitle, 0);
        Grid.SetColumnSpan(popupTitle, 2);
        popupTitle.SetBinding(Label.TextProperty, Translate("export_torque"));
        popupContentGrid.Children.Add(popupTitle);

        var exportOptionsGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(0.2, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star)),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star))
        };
        Grid.SetRow(exportOptionsGrid, 1);
        Grid.SetColumnSpan(exportOptionsGrid, 2);

        ExportDataCheckBox = new SfCheckBox
        {
            Style = GetResource<Style>("PopupCheckbox")
        };
        Grid.SetRow(ExportDataCheckBox, 0);
        Grid.SetColumn(ExportDataCheckBox, 0);
        ExportDataCheckBox.StateChanged += ExportDataCheckBox_StateChanged;
        exportOptionsGrid.Children.Add(ExportDataCheckBox);

        var exportDataLabel = new Label
        {
            Style = GetResource<Style>("PopupText")
        };
        Grid.SetRow(exportDataLabel, 0);
        Grid.SetColumn(exportDataLabel, 1);
        exportDataLabel.SetBinding(Label.TextProperty, Translate("export_data"));
        exportOptionsGrid.Children.Add(exportDataLabel);

        ExportChartCheckBox = new SfCheckBox
        {
            Style = GetResource<Style>("PopupCheckbox")
        };
        Grid.SetRow(ExportChartCheckBox, 1);
        Grid.SetColumn(ExportChartCheckBox, 0);
        ExportChartCheckBox.StateChanged += ExportChartCheckBox_StateChanged;
        exportOptionsGrid.Children.Add(ExportChartCheckBox);

        var exportChartLabel = new Label
        {
            Style = GetResource<Style>("PopupText")
        };
        Grid.SetRow(exportChartLabel, 1);
        Grid.SetColumn(exportChartLabel, 1);
        exportChartLabel.SetBinding(Label.TextProperty, Translate("export_chart"));
        exportOptionsGrid.Children.Add(exportChartLabel);

        popupContentGrid.Children.Add(exportOptionsGrid);

        PopupSaveButton = new SfButton
        {
            Style = GetResource<Style>("PopupButton"),
            Content = new DataTemplate(LoadPopupSaveButtonTemplate)
        };
        Grid.SetRow(PopupSaveButton, 3);
        Grid.SetColumn(PopupSaveButton, 0);
        PopupSaveButton.Clicked += PopupSaveButton_Clicked;
        PopupSaveButton.SetBinding(ToolTipProperties.TextProperty, Translate("save"));
        popupContentGrid.Children.Add(PopupSaveButton);

        PopupCancelButton = new SfButton
        {
            Style = GetResource<Style>("PopupButton"),
            Content = new DataTemplate(LoadPopupCancelButtonTemplate)
        };
        Grid.SetRow(PopupCancelButton, 3);
        Grid.SetColumn(PopupCancelButton, 1);
        PopupCancelButton.Clicked += PopupCancelButton_Clicked;
        PopupCancelButton.SetBinding(ToolTipProperties.TextProperty, Translate("cancel"));
        popupContentGrid.Children.Add(PopupCancelButton);

        popupBorder.Content = popupContentGrid;
        TorquePopup.Children.Add(popupBorder);
        contentGrid.Children.Add(TorquePopup);

        // Toast
        TorqueToast = new ToastView
        {
            InputTransparent = true,
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetRow(TorqueToast, 1);
        Grid.SetColumn(TorqueToast, 1);
        contentGrid.Children.Add(TorqueToast);

        Content = contentGrid;

    }

    /// <summary>
    /// A key missing from the application resources or holding another type makes this throw.
    /// </summary>
    private static T GetResource<T>(string key)
    {

        return (T)Application.Current!.Resources[key];

    }

    /// <summary>
    /// Wraps the translation markup extension so code can bind text to a localized string, passing
    /// no service provider.
    /// </summary>
    private static BindingBase Translate(string name)
    {

        return new TranslateService { Name = name }.ProvideValue(null!);

    }

    /// <summary>
    /// Creates a fresh label for each glyph and style key.
    /// </summary>
    private static Label NavIcon(string glyph, string styleKey) => new() { Text = glyph, Style = GetResource<Style>(styleKey) };

    private object LoadNavToggleTemplate() => NavIcon("\uE5D2", "navMenuLabelActive");

    private object LoadConnectionButtonTemplate() => NavIcon("\uE8AC", "navMenuLabel");

    private object LoadTorqueDataButtonTemplate() => NavIcon("\uE0EE", "navMenuLabelActive");

    private object LoadSettingsButtonTemplate() => NavIcon("\uE8B8", "navMenuLabel");

    private object LoadAboutButtonTemplate() => NavIcon("\uE88E", "navMenuLabel");

    private object LoadPopupSaveButtonTemplate() => NavIcon("\uE161", "IconButtonLabel");

    private object LoadPopupCancelButtonTemplate() => NavIcon("\uE5CD", "IconButtonLabel");

}
