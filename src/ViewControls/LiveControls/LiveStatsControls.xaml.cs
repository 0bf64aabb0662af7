/*
 * Builds a scrollable layout in code with three cards: counters (count, time, and a data rate
 * shown only when DebugFlag.IsDebug is set), a maximum value with add and copy buttons, and
 * export, copy and delete buttons. Button commands bind by path to the binding context, and titles
 * and tooltips bind through TranslateService. Whenever a size is allocated, CommandWidthMin sets
 * which buttons stay visible at the current width.
 */
using Microsoft.Maui.Controls.Xaml;
using JalmeRio.Services;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;

namespace JalmeRio.ViewControls.LiveControls;

public partial class LiveStatsControls : ContentView
{
    public static readonly BindableProperty CommandWidthMinProperty = BindableProperty.Create(nameof(CommandWidthMin), typeof(int), typeof(LiveStatsControls));

    public int CommandWidthMin
    {
        get => (int)GetValue(CommandWidthMinProperty);
        set => SetValue(CommandWidthMinProperty, value);
    }

    private Grid ContentGrid;
    private Label CountLabel;
    private Label TimeLabel;
    private Label DataRateLabel;
    private Label MaxLabel;
    private SfButton AddMaxButton;
    private SfButton CopyMaxButton;
    private SfButton ExportButton;
    private SfButton CopyButton;
    private SfButton DeleteButton;

    public LiveStatsControls()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // A zero or negative CommandWidthMin turns off width-based hiding and leaves button
        // visibility unchanged.
        if (CommandWidthMin <= 0)
        {
            return;
        }
        // Each button slot counts as 66 units. For example, with a value of 2, the max buttons
        // need a width of at least 132 and the command buttons need at least 198.
        if (CommandWidthMin == 2)
        {
            AddMaxButton.IsVisible = width >= (CommandWidthMin * 66);
            CopyMaxButton.IsVisible = width >= (CommandWidthMin * 66);
        }
        ExportButton.IsVisible = width >= ((CommandWidthMin + 1) * 66);
        CopyButton.IsVisible = width >= ((CommandWidthMin + 1) * 66);
        DeleteButton.IsVisible = width >= ((CommandWidthMin + 1) * 66);
    }

    private void InitializeComponent()
    {
        var scrollView = new ScrollView { Style = GetStyle("scrollViews") };

        ContentGrid = new Grid
        {
            MaximumWidthRequest = 600,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(150)),
                new RowDefinition(new GridLength(200)),
                new RowDefinition(new GridLength(180))
            },
            VerticalOptions = LayoutOptions.Start
        };
        ContentGrid.SetDynamicResource(VisualElement.HeightRequestProperty, "ContentHeight");

        // Counters card
        var countersBorder = new Border
        {
            Margin = new Thickness(20, 20, 20, 0),
            HeightRequest = 120
        };
        Grid.SetRow(countersBorder, 0);
        countersBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

        var countersGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)
            }
        };

        var countRow = new HorizontalStackLayout();
        Grid.SetRow(countRow, 0);
        var countTitleLabel = new Label { Style = GetStyle("liveGraphData") };
        countTitleLabel.SetBinding(Label.TextProperty, Translate("count"));
        countRow.Add(countTitleLabel);
        CountLabel = new Label
        {
            Margin = new Thickness(10, 0, 0, 0),
            Style = GetStyle("liveGraphData")
        };
        countRow.Add(CountLabel);
        countersGrid.Add(countRow);

        var timeRow = new HorizontalStackLayout();
        Grid.SetRow(timeRow, 1);
        var timeTitleLabel = new Label { Style = GetStyle("liveGraphData") };
        timeTitleLabel.SetBinding(Label.TextProperty, Translate("time_label"));
        timeRow.Add(timeTitleLabel);
        TimeLabel = new Label
        {
            Margin = new Thickness(10, 0, 0, 0),
            Style = GetStyle("liveGraphData")
        };
        timeRow.Add(TimeLabel);
        var dataRateTitleLabel = new Label
        {
            Margin = new Thickness(30, 0, 0, 0),
            IsVisible = DebugFlag.IsDebug,
            Style = GetStyle("liveGraphData")
        };
        dataRateTitleLabel.SetBinding(Label.TextProperty, Translate("data_rate"));
        timeRow.Add(dataRateTitleLabel);
        DataRateLabel = new Label
        {
            IsVisible = DebugFlag.IsDebug,
            Margin = new Thickness(10, 0, 0, 0),
            Style = GetStyle("liveGraphData")
        };
        timeRow.Add(DataRateLabel);
        countersGrid.Add(timeRow);

        countersBorder.Content = countersGrid;
        ContentGrid.Add(countersBorder);

        // Maximum card
        var maxBorder = new Border
        {
            Margin = new Thickness(20, 0, 20, 0),
            HeightRequest = 180
        };
        Grid.SetRow(maxBorder, 1);
        maxBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

        var maxGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)
            }
        };

        var maxRow = new HorizontalStackLayout { Margin = new Thickness(0, 20) };
        Grid.SetRow(maxRow, 0);
        Grid.SetColumnSpan(maxRow, 2);
        var maxTitleLabel = new Label { Style = GetStyle("liveGraphData") };
        maxTitleLabel.SetBinding(Label.TextProperty, Translate("max"));
        maxRow.Add(maxTitleLabel);
        MaxLabel = new Label
        {
            Margin = new Thickness(10, 0, 0, 0),
            Style = GetStyle("liveGraphData")
        };
        maxRow.Add(MaxLabel);
        maxGrid.Add(maxRow);

        AddMaxButton = CreateIconButton(nameof(LiveGraphViewModel.AddMaxValueCommand), "add_max", LoadAddMaxTemplate);
        Grid.SetRow(AddMaxButton, 1);
        Grid.SetColumn(AddMaxButton, 0);
        maxGrid.Add(AddMaxButton);

        CopyMaxButton = CreateIconButton(nameof(LiveGraphViewModel.CopyMaxValueCommand), "copy", LoadCopyMaxTemplate);
        Grid.SetRow(CopyMaxButton, 1);
        Grid.SetColumn(CopyMaxButton, 1);
        maxGrid.Add(CopyMaxButton);

        maxBorder.Content = maxGrid;
        ContentGrid.Add(maxBorder);

        // Data commands card
        var commandsBorder = new Border
        {
            Margin = new Thickness(20, 0, 20, 20),
            HeightRequest = 150
        };
        Grid.SetRow(commandsBorder, 2);
        commandsBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

        var commandsGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };

        ExportButton = CreateIconButton(nameof(LiveGraphViewModel.ShowExportPopupCommand), "export", LoadExportTemplate);
        Grid.SetColumn(ExportButton, 0);
        commandsGrid.Add(ExportButton);

        CopyButton = CreateIconButton(nameof(LiveGraphViewModel.CopyLiveDataCommand), "copy", LoadCopyTemplate);
        Grid.SetColumn(CopyButton, 1);
        commandsGrid.Add(CopyButton);

        DeleteButton = CreateIconButton(nameof(LiveGraphViewModel.DeleteLiveDataCommand), "delete", LoadDeleteTemplate);
        Grid.SetColumn(DeleteButton, 2);
        commandsGrid.Add(DeleteButton);

        commandsBorder.Content = commandsGrid;
        ContentGrid.Add(commandsBorder);

        scrollView.Content = ContentGrid;
        Content = scrollView;
    }

    private static SfButton CreateIconButton(string commandPath, string toolTipName, Func<object> loadContent)
    {
        var button = new SfButton();
        button.SetBinding(SfButton.CommandProperty, new Binding(commandPath));
        button.SetDynamicResource(VisualElement.StyleProperty, "IconButton");
        button.SetBinding(ToolTipProperties.TextProperty, Translate(toolTipName));
        // The DataTemplate calls loadContent to build the button's displayed content.
        button.Content = new DataTemplate(loadContent);
        return button;
    }

    private static Style GetStyle(string key) => (Style)Application.Current!.Resources[key];

    private static BindingBase Translate(string name) =>
        new TranslateService { Name = name }.ProvideValue(null!);
}
