/*
 * Builds the force statistics panel entirely in code and shows it inside a scroll view. Text and
 * tooltips are bindings made from translation keys, and styles come from application resources.
 * The data buttons bind their commands, and the busy indicator binds to IsBusy, by
 * ForceDataViewModel property names, so the inherited BindingContext must expose those properties.
 * The limit switch and limit entries are wired to this class's state, value, completion and focus
 * handlers.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using JalmeRio.Services;
using JalmeRio.ViewModels;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;

namespace JalmeRio.ViewControls.ForceControls
{
    public partial class ForceStatsControls : ContentView
    {
        private Grid ContentGrid;
        private Label UpperLimitLabel;
        private Label LowerLimitLabel;
        private SfSwitch EnableLimitsSwitch;
        private SfNumericEntry UpperLimitEntry;
        private SfNumericEntry LowerLimitEntry;
        private Label PassCountLabel;
        private Label UpperFailCountLabel;
        private Label LowerFailCountLabel;
        private Label CountLabel;
        private Label AverageLabel;
        private Label MaxLabel;
        private Label MinLabel;
        private Label StdDeviationLabel;
        private Label COfVariationLabel;
        private Grid DataButtonsGrid;
        private SfButton PrintButton;
        private SfButton DownloadButton;
        private SfButton ExportButton;
        private SfButton CopyButton;
        private SfButton DeleteButton;
        private Syncfusion.Maui.Core.SfBusyIndicator DataTableBusy;

        public ForceStatsControls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The content grid has four star rows: limits with pass, over and under counters; count,
        /// average, max and min; standard deviation and CoV; then the five data buttons. Its size
        /// tracks the ContentWidth and ContentHeight dynamic resources, capped at 600 by 670.
        /// </summary>
        private void InitializeComponent()
        {
            var scrollView = new ScrollView();
            Grid.SetColumn(scrollView, 0);
            SetStaticStyle(scrollView, "scrollViews");

            ContentGrid = new Grid
            {
                MaximumHeightRequest = 670d,
                MaximumWidthRequest = 600d,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)
                },
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(ContentGrid, 0);
            ContentGrid.SetDynamicResource(VisualElement.WidthRequestProperty, "ContentWidth");
            ContentGrid.SetDynamicResource(VisualElement.HeightRequestProperty, "ContentHeight");

            // Limits section
            var limitsGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(new GridLength(90d)),
                    new RowDefinition(GridLength.Star)
                },
                VerticalOptions = LayoutOptions.Start
            };

            var limitsInputGrid = new Grid
            {
                Margin = new Thickness(20d, 0d, 10d, 0d),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)
                }
            };

            var limitFunctionLabel = new Label
            {
                Margin = new Thickness(10d, 15d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Start
            };
            SetStaticStyle(limitFunctionLabel, "memoryDataLabel");
            limitFunctionLabel.SetBinding(Label.TextProperty, Translate("limit_function"));
            limitsInputGrid.Add(limitFunctionLabel, 0, 0);

            UpperLimitLabel = new Label
            {
                Margin = new Thickness(0d, 15d, 15d, 0d),
                HorizontalOptions = LayoutOptions.Center
            };
            SetStaticStyle(UpperLimitLabel, "memoryDataEnd");
            UpperLimitLabel.SetBinding(Label.TextProperty, Translate("upper_limit"));
            limitsInputGrid.Add(UpperLimitLabel, 1, 0);

            LowerLimitLabel = new Label
            {
                Margin = new Thickness(0d, 15d, 15d, 0d),
                HorizontalOptions = LayoutOptions.Center
            };
            SetStaticStyle(LowerLimitLabel, "memoryDataEnd");
            LowerLimitLabel.SetBinding(Label.TextProperty, Translate("lower_limit"));
            limitsInputGrid.Add(LowerLimitLabel, 2, 0);

            EnableLimitsSwitch = new SfSwitch
            {
                Margin = new Thickness(10d, 0d, 0d, 0d),
                AllowIndeterminateState = false,
                HorizontalOptions = LayoutOptions.Start
            };
            EnableLimitsSwitch.StateChanged += EnableLimitsSwitch_StateChanged;
            SetStaticStyle(EnableLimitsSwitch, "sfSwitches");
            EnableLimitsSwitch.VerticalOptions = LayoutOptions.End;
            limitsInputGrid.Add(EnableLimitsSwitch, 0, 1);

            UpperLimitEntry = new SfNumericEntry();
            UpperLimitEntry.Completed += LimitEntry_Completed;
            UpperLimitEntry.Unfocused += LimitEntry_Unfocused;
            SetStaticStyle(UpperLimitEntry, "LimitsEntry");
            UpperLimitEntry.ValueChanged += UpperLimitEntry_ValueChanged;
            limitsInputGrid.Add(UpperLimitEntry, 1, 1);

            LowerLimitEntry = new SfNumericEntry();
            LowerLimitEntry.Completed += LimitEntry_Completed;
            LowerLimitEntry.Unfocused += LimitEntry_Unfocused;
            SetStaticStyle(LowerLimitEntry, "LimitsEntry");
            LowerLimitEntry.ValueChanged += LowerLimitEntry_ValueChanged;
            limitsInputGrid.Add(LowerLimitEntry, 2, 1);

            limitsGrid.Add(limitsInputGrid, 0, 0);

            // Pass / fail counters
            var countersGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            PassCountLabel = new Label();
            SetStaticStyle(PassCountLabel, "memoryPass");
            PassCountLabel.SetBinding(ToolTipProperties.TextProperty, Translate("passed"));
            countersGrid.Add(PassCountLabel, 0, 0);

            UpperFailCountLabel = new Label();
            SetStaticStyle(UpperFailCountLabel, "memoryUpperFail");
            UpperFailCountLabel.SetBinding(ToolTipProperties.TextProperty, Translate("over"));
            countersGrid.Add(UpperFailCountLabel, 1, 0);

            LowerFailCountLabel = new Label();
            SetStaticStyle(LowerFailCountLabel, "memoryLowerFail");
            LowerFailCountLabel.SetBinding(ToolTipProperties.TextProperty, Translate("under"));
            countersGrid.Add(LowerFailCountLabel, 2, 0);

            var countersBorder = new Border
            {
                Margin = new Thickness(10d, 10d, 20d, 0d),
                Padding = new Thickness(0d),
                Content = countersGrid
            };
            countersBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");
            limitsGrid.Add(countersBorder, 0, 1);

            ContentGrid.Add(limitsGrid, 0, 0);

            // Basic statistics
            var statsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };

            CountLabel = CreateValueLabel();
            statsGrid.Add(new HorizontalStackLayout
            {
                Margin = new Thickness(20d, 0d, 0d, 0d),
                Children = { CreateTitleLabel("count"), CountLabel }
            }, 0, 0);

            AverageLabel = CreateValueLabel();
            statsGrid.Add(new HorizontalStackLayout
            {
                Children = { CreateTitleLabel("avg"), AverageLabel }
            }, 1, 0);

            MaxLabel = CreateValueLabel();
            statsGrid.Add(new HorizontalStackLayout
            {
                Margin = new Thickness(20d, 20d, 0d, 0d),
                Children = { CreateTitleLabel("max"), MaxLabel }
            }, 0, 1);

            MinLabel = CreateValueLabel();
            statsGrid.Add(new HorizontalStackLayout
            {
                Margin = new Thickness(0d, 20d, 0d, 0d),
                Children = { CreateTitleLabel("min"), MinLabel }
            }, 1, 1);

            var statsBorder = new Border
            {
                Margin = new Thickness(10d, 0d, 20d, 20d),
                Content = statsGrid
            };
            statsBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");
            ContentGrid.Add(statsBorder, 0, 1);

            // Spread statistics
            var spreadGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };

            StdDeviationLabel = CreateValueLabel();
            spreadGrid.Add(new HorizontalStackLayout
            {
                Margin = new Thickness(20d, 0d, 20d, 0d),
                HorizontalOptions = LayoutOptions.Fill,
                Children = { CreateTitleLabel("std_dev"), StdDeviationLabel }
            }, 0, 0);

            COfVariationLabel = CreateValueLabel();
            spreadGrid.Add(new HorizontalStackLayout
            {
                Margin = new Thickness(20d, 20d, 20d, 0d),
                HorizontalOptions = LayoutOptions.Fill,
                Children = { CreateTitleLabel("cov"), COfVariationLabel }
            }, 0, 1);

            var spreadBorder = new Border
            {
                Margin = new Thickness(10d, 0d, 20d, 20d),
                Content = spreadGrid
            };
            spreadBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");
            ContentGrid.Add(spreadBorder, 0, 2);

            // Data buttons
            DataButtonsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(8d))
                }
            };

            PrintButton = CreateDataButton(nameof(ForceDataViewModel.AddFromPrintCommand), "get_displayed_value", new DataTemplate(LoadPrintButtonContent));
            DataButtonsGrid.Add(PrintButton, 0, 0);

            DownloadButton = CreateDataButton(nameof(ForceDataViewModel.DownloadDataCommand), "download", new DataTemplate(LoadDownloadButtonContent));
            DataButtonsGrid.Add(DownloadButton, 1, 0);

            ExportButton = CreateDataButton(nameof(ForceDataViewModel.ShowExportPopupCommand), "export", new DataTemplate(LoadExportButtonContent));
            DataButtonsGrid.Add(ExportButton, 2, 0);

            CopyButton = CreateDataButton(nameof(ForceDataViewModel.CopyDataCommand), "copy", new DataTemplate(LoadCopyButtonContent));
            DataButtonsGrid.Add(CopyButton, 3, 0);

            DeleteButton = CreateDataButton(nameof(ForceDataViewModel.DeleteDataCommand), "delete", new DataTemplate(LoadDeleteButtonContent));
            DataButtonsGrid.Add(DeleteButton, 4, 0);

            DataTableBusy = new Syncfusion.Maui.Core.SfBusyIndicator
            {
                InputTransparent = true
            };
            Grid.SetColumnSpan(DataTableBusy, 5);
            DataTableBusy.SetBinding(Syncfusion.Maui.Core.SfBusyIndicator.IsRunningProperty, nameof(ForceDataViewModel.IsBusy));
            DataTableBusy.SetBinding(VisualElement.IsVisibleProperty, nameof(ForceDataViewModel.IsBusy));
            SetStaticStyle(DataTableBusy, "MemoryBusy");
            DataButtonsGrid.Add(DataTableBusy, 0, 1);

            var buttonsBorder = new Border
            {
                Margin = new Thickness(10d, 0d, 20d, 20d),
                Content = DataButtonsGrid
            };
            buttonsBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");
            ContentGrid.Add(buttonsBorder, 0, 3);

            scrollView.Content = ContentGrid;
            Content = scrollView;
        }

        private static Label CreateTitleLabel(string translationKey)
        {
            var label = new Label();
            SetStaticStyle(label, "memoryDataEnd");
            label.SetBinding(Label.TextProperty, Translate(translationKey));
            return label;
        }

        private static Label CreateValueLabel()
        {
            var label = new Label();
            SetStaticStyle(label, "memoryDataStart");
            return label;
        }

        private static SfButton CreateDataButton(string commandPath, string toolTipKey, DataTemplate content)
        {
            var button = new SfButton
            {
                Margin = new Thickness(0d)
            };
            button.SetBinding(SfButton.CommandProperty, commandPath);
            button.SetDynamicResource(VisualElement.StyleProperty, "IconButton");
            button.SetBinding(ToolTipProperties.TextProperty, Translate(toolTipKey));
            button.Content = content;
            return button;
        }

        /// <summary>
        /// A missing application or key leaves the style unchanged, and a non-Style value clears it
        /// through the as cast. The lookup happens once, so later resource changes are not applied.
        /// </summary>
        private static void SetStaticStyle(VisualElement element, string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var style))
            {
                element.Style = style as Style;
            }
        }

        private static BindingBase Translate(string name)
        {
            return new TranslateService { Name = name }.ProvideValue(null);
        }
    }
}
