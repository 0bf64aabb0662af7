/*
 * Builds the torque statistics view in code. A scroll view holds a four-row grid with limit
 * entries, counters, statistics labels and data buttons bound to commands. Styles come from local
 * or application resources, and a missing key throws. Captions bind through a translation service.
 */
#nullable enable
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using JalmeRio.Services;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;

namespace JalmeRio.ViewControls.TorqueControls
{
	public partial class TorqueStatsControls : ContentView
	{
		/// <summary>
		/// These attributes let nullable analysis treat each listed element as assigned once
		/// InitializeComponent returns.
		/// </summary>
		[MemberNotNull(nameof(ContentGrid))]
		[MemberNotNull(nameof(UpperLimitLabel))]
		[MemberNotNull(nameof(LowerLimitLabel))]
		[MemberNotNull(nameof(EnableLimitsSwitch))]
		[MemberNotNull(nameof(UpperLimitEntry))]
		[MemberNotNull(nameof(LowerLimitEntry))]
		[MemberNotNull(nameof(PassCountLabel))]
		[MemberNotNull(nameof(UpperFailCountLabel))]
		[MemberNotNull(nameof(LowerFailCountLabel))]
		[MemberNotNull(nameof(CountLabel))]
		[MemberNotNull(nameof(AverageLabel))]
		[MemberNotNull(nameof(MaxLabel))]
		[MemberNotNull(nameof(MinLabel))]
		[MemberNotNull(nameof(StdDeviationLabel))]
		[MemberNotNull(nameof(COfVariationLabel))]
		[MemberNotNull(nameof(DataButtonsGrid))]
		[MemberNotNull(nameof(DownloadButton))]
		[MemberNotNull(nameof(ExportButton))]
		[MemberNotNull(nameof(CopyButton))]
		[MemberNotNull(nameof(DeleteButton))]
		[MemberNotNull(nameof(TorqueDataBusy))]
		private void InitializeComponent()
		{
			object StaticResource(string key)
			{
				if (Resources.TryGetValue(key, out var value))
				{
					return value;
				}
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return value;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}

			static BindingBase Translate(string name) =>
				new TranslateService { Name = name }.ProvideValue(null!);

			var scrollView = new ScrollView();
			scrollView.SetValue(VisualElement.StyleProperty, StaticResource("scrollViews"));

			// Content grid
			ContentGrid = new Grid();
			ContentGrid.SetDynamicResource(VisualElement.WidthRequestProperty, "ContentWidth");
			ContentGrid.SetDynamicResource(VisualElement.HeightRequestProperty, "ContentHeight");
			ContentGrid.MaximumHeightRequest = 670d;
			ContentGrid.MaximumWidthRequest = 600d;
			ContentGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star));
			ContentGrid.VerticalOptions = LayoutOptions.Start;

			// Limits and pass/fail counts
			var measurementGrid = new Grid();
			measurementGrid.SetValue(Grid.RowProperty, 0);
			measurementGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(new GridLength(90d)),
				new RowDefinition(GridLength.Star));
			measurementGrid.VerticalOptions = LayoutOptions.Start;

			var torqueContentGrid = new Grid();
			torqueContentGrid.SetValue(Grid.RowProperty, 0);
			torqueContentGrid.Margin = new Thickness(20d, 0d, 10d, 0d);
			torqueContentGrid.ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star));
			torqueContentGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star));

			var torqueFunctionLabel = new Label();
			torqueFunctionLabel.SetValue(Grid.RowProperty, 0);
			torqueFunctionLabel.SetValue(Grid.ColumnProperty, 0);
			torqueFunctionLabel.Margin = new Thickness(10d, 15d, 0d, 0d);
			torqueFunctionLabel.HorizontalOptions = LayoutOptions.Start;
			torqueFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataLabel"));
			torqueFunctionLabel.SetBinding(Label.TextProperty, Translate("limit_function"));
			torqueContentGrid.Children.Add(torqueFunctionLabel);

			UpperLimitLabel = new Label();
			UpperLimitLabel.SetValue(Grid.RowProperty, 0);
			UpperLimitLabel.SetValue(Grid.ColumnProperty, 1);
			UpperLimitLabel.Margin = new Thickness(0d, 15d, 15d, 0d);
			UpperLimitLabel.HorizontalOptions = LayoutOptions.Center;
			UpperLimitLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			UpperLimitLabel.SetBinding(Label.TextProperty, Translate("upper_limit"));
			torqueContentGrid.Children.Add(UpperLimitLabel);

			LowerLimitLabel = new Label();
			LowerLimitLabel.SetValue(Grid.RowProperty, 0);
			LowerLimitLabel.SetValue(Grid.ColumnProperty, 2);
			LowerLimitLabel.Margin = new Thickness(0d, 15d, 15d, 0d);
			LowerLimitLabel.HorizontalOptions = LayoutOptions.Center;
			LowerLimitLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			LowerLimitLabel.SetBinding(Label.TextProperty, Translate("lower_limit"));
			torqueContentGrid.Children.Add(LowerLimitLabel);

			EnableLimitsSwitch = new SfSwitch();
			EnableLimitsSwitch.SetValue(Grid.RowProperty, 1);
			EnableLimitsSwitch.SetValue(Grid.ColumnProperty, 0);
			EnableLimitsSwitch.Margin = new Thickness(10d, 10d, 0d, 0d);
			EnableLimitsSwitch.SetValue(SfSwitch.AllowIndeterminateStateProperty, false);
			EnableLimitsSwitch.HorizontalOptions = LayoutOptions.Start;
			EnableLimitsSwitch.StateChanged += EnableLimitsSwitch_StateChanged;
			EnableLimitsSwitch.SetValue(VisualElement.StyleProperty, StaticResource("sfSwitches"));
			EnableLimitsSwitch.VerticalOptions = LayoutOptions.Center;
			torqueContentGrid.Children.Add(EnableLimitsSwitch);

			UpperLimitEntry = new SfNumericEntry();
			UpperLimitEntry.SetValue(Grid.RowProperty, 1);
			UpperLimitEntry.SetValue(Grid.ColumnProperty, 1);
			UpperLimitEntry.Completed += LimitEntry_Completed;
			UpperLimitEntry.Unfocused += LimitEntry_Unfocused;
			UpperLimitEntry.ValueChanged += UpperLimitEntry_ValueChanged;
			UpperLimitEntry.SetValue(VisualElement.StyleProperty, StaticResource("LimitsEntry"));
			torqueContentGrid.Children.Add(UpperLimitEntry);

			LowerLimitEntry = new SfNumericEntry();
			LowerLimitEntry.SetValue(Grid.RowProperty, 1);
			LowerLimitEntry.SetValue(Grid.ColumnProperty, 2);
			LowerLimitEntry.Completed += LimitEntry_Completed;
			LowerLimitEntry.Unfocused += LimitEntry_Unfocused;
			LowerLimitEntry.ValueChanged += LowerLimitEntry_ValueChanged;
			LowerLimitEntry.SetValue(VisualElement.StyleProperty, StaticResource("LimitsEntry"));
			torqueContentGrid.Children.Add(LowerLimitEntry);

			measurementGrid.Children.Add(torqueContentGrid);

			var memoryStatsBorder = new Border();
			memoryStatsBorder.SetValue(Grid.RowProperty, 1);
			memoryStatsBorder.Margin = new Thickness(10d, 10d, 20d, 0d);
			memoryStatsBorder.Padding = new Thickness(0d);
			memoryStatsBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

			var torqueStatsGrid = new Grid();
			torqueStatsGrid.ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star));

			PassCountLabel = new Label();
			PassCountLabel.SetValue(Grid.ColumnProperty, 0);
			PassCountLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryPass"));
			PassCountLabel.SetBinding(ToolTipProperties.TextProperty, Translate("passed"));
			torqueStatsGrid.Children.Add(PassCountLabel);

			UpperFailCountLabel = new Label();
			UpperFailCountLabel.SetValue(Grid.ColumnProperty, 1);
			UpperFailCountLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryUpperFail"));
			UpperFailCountLabel.SetBinding(ToolTipProperties.TextProperty, Translate("over"));
			torqueStatsGrid.Children.Add(UpperFailCountLabel);

			LowerFailCountLabel = new Label();
			LowerFailCountLabel.SetValue(Grid.ColumnProperty, 2);
			LowerFailCountLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryLowerFail"));
			LowerFailCountLabel.SetBinding(ToolTipProperties.TextProperty, Translate("under"));
			torqueStatsGrid.Children.Add(LowerFailCountLabel);

			memoryStatsBorder.Content = torqueStatsGrid;
			measurementGrid.Children.Add(memoryStatsBorder);
			ContentGrid.Children.Add(measurementGrid);

			// Count, average, max and min
			var generalStatsBorder = new Border();
			generalStatsBorder.SetValue(Grid.RowProperty, 1);
			generalStatsBorder.Margin = new Thickness(10d, 0d, 20d, 20d);
			generalStatsBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

			var generalStatsGrid = new Grid();
			generalStatsGrid.ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star));
			generalStatsGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto));

			var countStackLayout = new HorizontalStackLayout();
			countStackLayout.SetValue(Grid.RowProperty, 0);
			countStackLayout.SetValue(Grid.ColumnProperty, 0);
			countStackLayout.Margin = new Thickness(20d, 0d, 0d, 0d);
			var countFunctionLabel = new Label();
			countFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			countFunctionLabel.SetBinding(Label.TextProperty, Translate("count"));
			countStackLayout.Children.Add(countFunctionLabel);
			CountLabel = new Label();
			CountLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataStart"));
			countStackLayout.Children.Add(CountLabel);
			generalStatsGrid.Children.Add(countStackLayout);

			var averageStackLayout = new HorizontalStackLayout();
			averageStackLayout.SetValue(Grid.RowProperty, 0);
			averageStackLayout.SetValue(Grid.ColumnProperty, 1);
			var averageFunctionLabel = new Label();
			averageFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			averageFunctionLabel.SetBinding(Label.TextProperty, Translate("avg"));
			averageStackLayout.Children.Add(averageFunctionLabel);
			AverageLabel = new Label();
			AverageLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataStart"));
			averageStackLayout.Children.Add(AverageLabel);
			generalStatsGrid.Children.Add(averageStackLayout);

			var maxStackLayout = new HorizontalStackLayout();
			maxStackLayout.SetValue(Grid.RowProperty, 1);
			maxStackLayout.SetValue(Grid.ColumnProperty, 0);
			maxStackLayout.Margin = new Thickness(20d, 20d, 0d, 0d);
			var maxFunctionLabel = new Label();
			maxFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			maxFunctionLabel.SetBinding(Label.TextProperty, Translate("max"));
			maxStackLayout.Children.Add(maxFunctionLabel);
			MaxLabel = new Label();
			MaxLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataStart"));
			maxStackLayout.Children.Add(MaxLabel);
			generalStatsGrid.Children.Add(maxStackLayout);

			var minStackLayout = new HorizontalStackLayout();
			minStackLayout.SetValue(Grid.RowProperty, 1);
			minStackLayout.SetValue(Grid.ColumnProperty, 1);
			minStackLayout.Margin = new Thickness(0d, 20d, 0d, 0d);
			var minFunctionLabel = new Label();
			minFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			minFunctionLabel.SetBinding(Label.TextProperty, Translate("min"));
			minStackLayout.Children.Add(minFunctionLabel);
			MinLabel = new Label();
			MinLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataStart"));
			minStackLayout.Children.Add(MinLabel);
			generalStatsGrid.Children.Add(minStackLayout);

			generalStatsBorder.Content = generalStatsGrid;
			ContentGrid.Children.Add(generalStatsBorder);

			// Standard deviation and coefficient of variation
			var deviationBorder = new Border();
			deviationBorder.SetValue(Grid.RowProperty, 2);
			deviationBorder.Margin = new Thickness(10d, 0d, 20d, 20d);
			deviationBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

			var deviationGrid = new Grid();
			deviationGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto));

			var sigmaStackLayout = new HorizontalStackLayout();
			sigmaStackLayout.SetValue(Grid.RowProperty, 0);
			sigmaStackLayout.Margin = new Thickness(20d, 0d, 20d, 0d);
			sigmaStackLayout.HorizontalOptions = LayoutOptions.Fill;
			var stdDeviationFunctionLabel = new Label();
			stdDeviationFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			stdDeviationFunctionLabel.SetBinding(Label.TextProperty, Translate("std_dev"));
			sigmaStackLayout.Children.Add(stdDeviationFunctionLabel);
			StdDeviationLabel = new Label();
			StdDeviationLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataStart"));
			sigmaStackLayout.Children.Add(StdDeviationLabel);
			deviationGrid.Children.Add(sigmaStackLayout);

			var cOfVStackLayout = new HorizontalStackLayout();
			cOfVStackLayout.SetValue(Grid.RowProperty, 1);
			cOfVStackLayout.Margin = new Thickness(20d, 20d, 20d, 0d);
			cOfVStackLayout.HorizontalOptions = LayoutOptions.Fill;
			var cOfVFunctionLabel = new Label();
			cOfVFunctionLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataEnd"));
			cOfVFunctionLabel.SetBinding(Label.TextProperty, Translate("cov"));
			cOfVStackLayout.Children.Add(cOfVFunctionLabel);
			COfVariationLabel = new Label();
			COfVariationLabel.SetValue(VisualElement.StyleProperty, StaticResource("memoryDataStart"));
			cOfVStackLayout.Children.Add(COfVariationLabel);
			deviationGrid.Children.Add(cOfVStackLayout);

			deviationBorder.Content = deviationGrid;
			ContentGrid.Children.Add(deviationBorder);

			// Data buttons
			var dataButtonsBorder = new Border();
			dataButtonsBorder.SetValue(Grid.RowProperty, 3);
			dataButtonsBorder.Margin = new Thickness(10d, 0d, 20d, 20d);
			dataButtonsBorder.SetDynamicResource(VisualElement.StyleProperty, "gridCardBorder");

			DataButtonsGrid = new Grid();
			DataButtonsGrid.ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star));
			DataButtonsGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(new GridLength(8d)));

			DownloadButton = new SfButton();
			DownloadButton.SetValue(Grid.RowProperty, 0);
			DownloadButton.SetValue(Grid.ColumnProperty, 0);
			DownloadButton.SetBinding(SfButton.CommandProperty, new Binding("DownloadDataCommand"));
			DownloadButton.SetDynamicResource(VisualElement.StyleProperty, "IconButton");
			DownloadButton.SetBinding(ToolTipProperties.TextProperty, Translate("download"));
			DownloadButton.WidthRequest = 80d;
			DownloadButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadDownloadButtonContent));
			DataButtonsGrid.Children.Add(DownloadButton);

			ExportButton = new SfButton();
			ExportButton.SetValue(Grid.RowProperty, 0);
			ExportButton.SetValue(Grid.ColumnProperty, 1);
			ExportButton.SetBinding(SfButton.CommandProperty, new Binding("ShowExportPopupCommand"));
			ExportButton.SetDynamicResource(VisualElement.StyleProperty, "IconButton");
			ExportButton.SetBinding(ToolTipProperties.TextProperty, Translate("export"));
			ExportButton.WidthRequest = 80d;
			ExportButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadExportButtonContent));
			DataButtonsGrid.Children.Add(ExportButton);

			CopyButton = new SfButton();
			CopyButton.SetValue(Grid.RowProperty, 0);
			CopyButton.SetValue(Grid.ColumnProperty, 2);
			CopyButton.SetBinding(SfButton.CommandProperty, new Binding("CopyDataCommand"));
			CopyButton.SetDynamicResource(VisualElement.StyleProperty, "IconButton");
			CopyButton.SetBinding(ToolTipProperties.TextProperty, Translate("copy"));
			CopyButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadCopyButtonContent));
			DataButtonsGrid.Children.Add(CopyButton);

			DeleteButton = new SfButton();
			DeleteButton.SetValue(Grid.RowProperty, 0);
			DeleteButton.SetValue(Grid.ColumnProperty, 3);
			DeleteButton.SetBinding(SfButton.CommandProperty, new Binding("DeleteDataCommand"));
			DeleteButton.SetDynamicResource(VisualElement.StyleProperty, "IconButton");
			DeleteButton.SetBinding(ToolTipProperties.TextProperty, Translate("delete"));
			DeleteButton.SetValue(SfButton.ContentProperty, new DataTemplate(LoadDeleteButtonContent));
			DataButtonsGrid.Children.Add(DeleteButton);

			TorqueDataBusy = new SfBusyIndicator();
			TorqueDataBusy.SetValue(Grid.RowProperty, 1);
			TorqueDataBusy.SetValue(Grid.ColumnSpanProperty, 4);
			TorqueDataBusy.InputTransparent = true;
			TorqueDataBusy.SetBinding(SfBusyIndicator.IsRunningProperty, new Binding("IsBusy"));
			TorqueDataBusy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
			TorqueDataBusy.SetValue(VisualElement.StyleProperty, StaticResource("MemoryBusy"));
			DataButtonsGrid.Children.Add(TorqueDataBusy);

			dataButtonsBorder.Content = DataButtonsGrid;
			ContentGrid.Children.Add(dataButtonsBorder);

			scrollView.Content = ContentGrid;
			Content = scrollView;
		}
	}
}
