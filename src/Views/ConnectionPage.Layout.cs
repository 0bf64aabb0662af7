/*
 * Builds the connection page's visual tree in code: a grid with a title row and a content row, a
 * navigation column whose width and visibility are bound, a content area, and a busy indicator and
 * toast laid over the content. All bindings name ConnectionViewModel properties, so they resolve
 * against the page's BindingContext.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using JalmeRio.Enums;
using JalmeRio.Services;
using JalmeRio.ViewControls;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace JalmeRio.Views;

#region connection page
public partial class ConnectionPage : ContentPage, IDisposable
{
    #region Destructor
    ~ConnectionPage()
    {

    }
    #endregion

    #region layout
    private SfButton DC_NavToggle;
    private VerticalStackLayout DC_NavToolbar;
    private SfButton ConnectionButton;
    private SfButton ForceDataButton;
    private SfButton TorqueDataButton;
    private SfButton LiveGraphButton;
    private SfButton SettingsButton;
    private SfButton AboutButton;
    private ContentView ConnectionContent;
    private SfBusyIndicator ConnectionPageBusy;
    private ToastView ConnectToast;

    private void InitializeComponent()
    {
        Shell.SetPresentationMode(this, PresentationMode.NotAnimated);
        Behaviors.Add(new CommunityToolkit.Maui.Behaviors.StatusBarBehavior
        {
            StatusBarColor = Colors.Transparent,
            StatusBarStyle = StatusBarStyle.Default
        });

        // page grid: title row and content row, navigation column and content column
        var contentGrid = new Grid
        {
            Style = GetStaticResource<Style>("contentGrid")
        };
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<GridLength>("NavTitleHeight") });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        var navBarColumn = new ColumnDefinition();
        navBarColumn.SetBinding(ColumnDefinition.WidthProperty, nameof(ConnectionViewModel.NavBarWidth));
        contentGrid.ColumnDefinitions.Add(navBarColumn);
        contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        // title bar
        var titleGrid = new Grid();
        titleGrid.SetDynamicResource(VisualElement.StyleProperty, "NavTitleGrid");

        DC_NavToggle = new SfButton();
        DC_NavToggle.SetBinding(SfButton.CommandProperty, nameof(ConnectionViewModel.ToggleNavBarCommand));
        DC_NavToggle.Style = GetStaticResource<Style>("navToggleButton");
        titleGrid.Children.Add(DC_NavToggle);

        var titleLabel = new Label
        {
            Style = GetStaticResource<Style>("navTitleLabel")
        };
        titleLabel.SetBinding(Label.TextProperty, Translate("device_connection"));
        titleGrid.Children.Add(titleLabel);
        contentGrid.Children.Add(titleGrid);

        // navigation bar
        var navBarGrid = new Grid
        {
            Style = GetStaticResource<Style>("NavBarGrid")
        };
        navBarGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(ConnectionViewModel.NavBarVisible));

        DC_NavToolbar = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(DC_NavToolbar, 0);

        ConnectionButton = CreateNavButton("navMenuButtonSelected", "device_connection", null);
        DC_NavToolbar.Children.Add(ConnectionButton);
        ForceDataButton = CreateNavButton("navMenuButton", "memory_data", NavigationTargets.ForceDataPage);
        DC_NavToolbar.Children.Add(ForceDataButton);
        TorqueDataButton = CreateNavButton("navMenuButton", "memory_data", NavigationTargets.TorqueDataPage);
        DC_NavToolbar.Children.Add(TorqueDataButton);
        LiveGraphButton = CreateNavButton("navMenuButton", "live_graph", NavigationTargets.LiveGraphPage);
        DC_NavToolbar.Children.Add(LiveGraphButton);
        navBarGrid.Children.Add(DC_NavToolbar);

        var bottomToolbar = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(bottomToolbar, 1);

        SettingsButton = CreateNavButton("navMenuButton", "settings", NavigationTargets.SettingsPage);
        bottomToolbar.Children.Add(SettingsButton);
        AboutButton = CreateNavButton("navMenuButton", "about_jalmerio", NavigationTargets.AboutPage);
        bottomToolbar.Children.Add(AboutButton);
        navBarGrid.Children.Add(bottomToolbar);
        contentGrid.Children.Add(navBarGrid);

        // page content
        ConnectionContent = new ContentView();
        ConnectionContent.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightBackground");
        Grid.SetRow(ConnectionContent, 1);
        Grid.SetColumn(ConnectionContent, 1);
        contentGrid.Children.Add(ConnectionContent);

        // busy indicator
        ConnectionPageBusy = new SfBusyIndicator();
        ConnectionPageBusy.SetBinding(SfBusyIndicator.TitleProperty, nameof(ConnectionViewModel.BusyStatus));
        Grid.SetRow(ConnectionPageBusy, 1);
        Grid.SetColumnSpan(ConnectionPageBusy, 2);
        ConnectionPageBusy.InputTransparent = true;
        ConnectionPageBusy.SetBinding(SfBusyIndicator.IsRunningProperty, nameof(ConnectionViewModel.IsBusy));
        ConnectionPageBusy.SetBinding(VisualElement.IsVisibleProperty, nameof(ConnectionViewModel.IsBusy));
        ConnectionPageBusy.Style = GetStaticResource<Style>("BusyIndicator");
        contentGrid.Children.Add(ConnectionPageBusy);

        // toast
        ConnectToast = new ToastView
        {
            InputTransparent = true,
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetRow(ConnectToast, 1);
        Grid.SetColumn(ConnectToast, 1);
        contentGrid.Children.Add(ConnectToast);

        Content = contentGrid;
    }

    /// <summary>
    /// A null target adds no command binding, so the button for the current page does not navigate.
    /// </summary>
    private static SfButton CreateNavButton(string styleKey, string toolTipKey, NavigationTargets? target)
    {
        var button = new SfButton();
        if (target.HasValue)
        {
            button.SetBinding(SfButton.CommandProperty, nameof(ConnectionViewModel.NavigationHandlerCommand));
            // The enum value is passed as the command parameter, so NavigationHandlerCommand can
            // tell the buttons apart.
            button.SetValue(SfButton.CommandParameterProperty, target.Value);
        }
        button.SetDynamicResource(VisualElement.StyleProperty, styleKey);
        button.SetBinding(ToolTipProperties.TextProperty, Translate(toolTipKey));
        return button;
    }

    private static BindingBase Translate(string name)
        => new TranslateService { Name = name }.ProvideValue(null!);

    /// <summary>
    /// Returns default when there is no application, the key is missing, or the value has another
    /// type. For a missing "NavTitleHeight" this gives an absolute height of 0.
    /// </summary>
    private static T GetStaticResource<T>(string key)
        => Application.Current?.Resources.TryGetValue(key, out var value) == true && value is T resource ? resource : default!;
    #endregion
}

#endregion
