/*
 * Builds the app's resource dictionary in code by merging the light theme and adding shared sizes,
 * a converter, and implicit and keyed styles. Most colors are looked up by key at runtime.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Converters;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.DataGrid;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.TabView;

namespace JalmeRio
{
	public partial class App : Application
	{
		public static IServiceProvider? Services
		{
			get; set;
		}

		/// <summary>
		/// SetStatic reads its key from the dictionary as soon as it is called, so its keys must
		/// already resolve, for example from the light theme merged before any styles.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			Resources = resources;

			Setter Set(BindableProperty property, object value) => new Setter { Property = property, Value = value };
			Setter SetDynamic(BindableProperty property, string key) => new Setter { Property = property, Value = new Microsoft.Maui.Controls.Internals.DynamicResource(key) };
			Setter SetStatic(BindableProperty property, string key) => new Setter { Property = property, Value = resources[key] };

			const double navTitleHeight = 40d;
			bool isAndroid = DeviceInfo.Platform == DevicePlatform.Android;
			bool isPhone = isAndroid || DeviceInfo.Platform == DevicePlatform.iOS;
			var safeAreaConverter = new SafeAreaEdgesTypeConverter();
			object noSafeArea = safeAreaConverter.ConvertFromInvariantString("None")!;
			object pageSafeArea = isPhone ? noSafeArea : safeAreaConverter.ConvertFromInvariantString("Default")!;
			Thickness navMargin = isAndroid ? new Thickness(0, 15, 0, 0) : new Thickness(0);

			VisualStateGroupList LabelStates() => new VisualStateGroupList
			{
				new VisualStateGroup
				{
					Name = "CommonStates",
					States =
					{
						new VisualState { Name = "Normal" },
						new VisualState { Name = "Disabled", Setters = { SetDynamic(Label.TextColorProperty, "Gray300") } }
					}
				}
			};

			VisualStateGroupList ButtonStates() => new VisualStateGroupList
			{
				new VisualStateGroup
				{
					Name = "CommonStates",
					States =
					{
						new VisualState
						{
							Name = "Normal",
							Setters =
							{
								SetDynamic(SfButton.BackgroundProperty, "LightBackground"),
								SetDynamic(SfButton.TextColorProperty, "PrimaryColor"),
								SetDynamic(ButtonBase.StrokeProperty, "PrimaryColor")
							}
						},
						new VisualState
						{
							Name = "Pressed",
							Setters =
							{
								SetDynamic(SfButton.BackgroundProperty, "PrimaryColor"),
								SetDynamic(SfButton.TextColorProperty, "White"),
								SetDynamic(ButtonBase.StrokeProperty, "Blue300Accent")
							}
						},
						new VisualState
						{
							Name = "Disabled",
							Setters =
							{
								SetDynamic(SfButton.BackgroundProperty, "LightBackground"),
								SetDynamic(SfButton.TextColorProperty, "Gray500"),
								SetDynamic(ButtonBase.StrokeProperty, "Gray500")
							}
						}
					}
				}
			};

			VisualStateGroupList LimitStates(Color normal, Color disabled) => new VisualStateGroupList
			{
				new VisualStateGroup
				{
					Name = "CommonStates",
					States =
					{
						new VisualState { Name = "Normal", Setters = { Set(VisualElement.BackgroundColorProperty, normal) } },
						new VisualState { Name = "Disabled", Setters = { Set(VisualElement.BackgroundColorProperty, disabled) } }
					}
				}
			};

			SwitchSettings Track(string key)
			{
				var settings = new SwitchSettings();
				((Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)settings).SetDynamicResource(SwitchSettings.TrackBackgroundProperty, key);
				return settings;
			}

			resources.MergedDictionaries.Add(new Themes.LightTheme());

			resources.Add("PageWidth", 1004d);
			resources.Add("PageHeight", 600d);
			resources.Add("ContentWidth", 482d);
			resources.Add("ContentHeight", 580d);
			resources.Add("ChartWidth", 1004d);
			resources.Add("NavTitleHeight", new GridLength(navTitleHeight));
			resources.Add("InvertedBoolConverter", new InvertedBoolConverter());

			resources.Add(new Style(typeof(ContentPage))
			{
				ApplyToDerivedTypes = true,
				Setters = { Set(ContentPage.SafeAreaEdgesProperty, pageSafeArea) }
			});

			resources.Add(new Style(typeof(Border))
			{
				Setters =
				{
					SetDynamic(Border.StrokeProperty, "Gray200"),
					Set(Border.StrokeShapeProperty, new Rectangle()),
					Set(Border.StrokeThicknessProperty, 1d)
				}
			});

			resources.Add(new Style(typeof(BoxView))
			{
				Setters = { SetDynamic(BoxView.ColorProperty, "LabelText") }
			});

			resources.Add(new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "Gray900"),
					Set(Label.FontFamilyProperty, "OpenSansRegular"),
					Set(Label.FontSizeProperty, 14d),
					Set(VisualStateManager.VisualStateGroupsProperty, LabelStates())
				}
			});

			resources.Add("IconLabel", new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "Gray900"),
					Set(Label.FontFamilyProperty, "MaterialSymbols"),
					Set(Label.FontSizeProperty, 24d),
					Set(VisualStateManager.VisualStateGroupsProperty, LabelStates())
				}
			});

			resources.Add(new Style(typeof(Shadow))
			{
				Setters =
				{
					Set(Shadow.RadiusProperty, 15f),
					Set(Shadow.OpacityProperty, 0.5f),
					SetDynamic(Shadow.BrushProperty, "White"),
					Set(Shadow.OffsetProperty, new Point(10d, 10d))
				}
			});

			resources.Add(new Style(typeof(Page))
			{
				ApplyToDerivedTypes = true,
				Setters = { Set(VisualElement.BackgroundColorProperty, Colors.Transparent) }
			});

			resources.Add(new Style(typeof(NavigationPage))
			{
				ApplyToDerivedTypes = true,
				Setters =
				{
					SetDynamic(VisualElement.BackgroundColorProperty, "PrimaryBackground"),
					SetDynamic(NavigationPage.BarBackgroundColorProperty, "PrimaryBackground"),
					SetDynamic(NavigationPage.BarTextColorProperty, "PrimaryText")
				}
			});

			resources.Add(new Style(typeof(RefreshView))
			{
				ApplyToDerivedTypes = true,
				Setters =
				{
					SetStatic(RefreshView.RefreshColorProperty, "PrimaryColor"),
					SetDynamic(VisualElement.BackgroundProperty, "LightBackground")
				}
			});

			resources.Add("PopupGrid", new Style(typeof(Grid))
			{
				Setters =
				{
					Set(VisualElement.BackgroundColorProperty, Color.FromArgb("#aa000000")),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					Set(View.VerticalOptionsProperty, LayoutOptions.Fill),
					Set(VisualElement.ZIndexProperty, 10)
				}
			});

			resources.Add("PopupBorder", new Style(typeof(Border))
			{
				Setters =
				{
					SetDynamic(VisualElement.BackgroundColorProperty, "LightBackground"),
					Set(Border.PaddingProperty, new Thickness(24d)),
					Set(VisualElement.HeightRequestProperty, 250d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					SetDynamic(Border.StrokeProperty, "PrimaryColor"),
					Set(Border.StrokeShapeProperty, new RoundRectangle { CornerRadius = new CornerRadius(12d) }),
					Set(Border.StrokeThicknessProperty, 1d),
					Set(VisualElement.WidthRequestProperty, 350d),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center)
				}
			});

			resources.Add("PopupCheckbox", new Style(typeof(SfCheckBox))
			{
				Setters =
				{
					SetStatic(ToggleButton.CheckedColorProperty, "Blue300Accent"),
					Set(SfCheckBox.CornerRadiusProperty, new CornerRadius(5d)),
					SetDynamic(ToggleButton.TextColorProperty, "PrimaryColor"),
					SetDynamic(SfCheckBox.TickColorProperty, "TertiaryColor"),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center)
				}
			});

			resources.Add("PopupText", new Style(typeof(Label))
			{
				Setters =
				{
					Set(Label.FontSizeProperty, 14d),
					SetDynamic(Label.TextColorProperty, "PrimaryColor"),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center)
				}
			});

			resources.Add("PopupTitle", new Style(typeof(Label))
			{
				Setters =
				{
					Set(Label.FontAttributesProperty, FontAttributes.Bold),
					Set(Label.FontSizeProperty, 16d),
					Set(VisualElement.HeightRequestProperty, 40d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					SetDynamic(Label.TextColorProperty, "PrimaryColor")
				}
			});

			resources.Add("PopupButton", new Style(typeof(SfButton))
			{
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, ButtonStates()),
					Set(SfButton.StrokeThicknessProperty, 5d),
					Set(VisualElement.HeightRequestProperty, 50d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					Set(ButtonBase.FontFamilyProperty, "MaterialSymbols"),
					Set(ButtonBase.FontSizeProperty, 20d),
					Set(View.VerticalOptionsProperty, LayoutOptions.End),
					Set(ButtonBase.PaddingProperty, new Thickness(0d)),
					Set(SfButton.CornerRadiusProperty, new CornerRadius(15d)),
					Set(VisualElement.WidthRequestProperty, 80d)
				}
			});

			resources.Add("VerticalLine", new Style(typeof(BoxView))
			{
				Setters =
				{
					SetDynamic(VisualElement.BackgroundColorProperty, "LabelText"),
					Set(View.HorizontalOptionsProperty, LayoutOptions.End),
					Set(View.MarginProperty, new Thickness(10d, 20d)),
					Set(View.VerticalOptionsProperty, LayoutOptions.Fill),
					Set(VisualElement.WidthRequestProperty, 1d)
				}
			});

			resources.Add("BusyIndicator", new Style(typeof(SfBusyIndicator))
			{
				Setters =
				{
					Set(SfBusyIndicator.AnimationTypeProperty, AnimationType.CircularMaterial),
					SetDynamic(SfBusyIndicator.IndicatorColorProperty, "PrimaryColor"),
					SetDynamic(SfBusyIndicator.TextColorProperty, "LabelText")
				}
			});

			resources.Add("MemoryBusy", new Style(typeof(SfBusyIndicator))
			{
				Setters =
				{
					Set(SfBusyIndicator.AnimationTypeProperty, AnimationType.HorizontalPulsingBox),
					SetDynamic(SfBusyIndicator.IndicatorColorProperty, "PrimaryColor"),
					SetDynamic(SfBusyIndicator.TextColorProperty, "LabelText")
				}
			});

			var textButton = new Style(typeof(SfButton))
			{
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, ButtonStates()),
					Set(SfButton.StrokeThicknessProperty, 5d),
					Set(VisualElement.HeightRequestProperty, 50d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(ButtonBase.PaddingProperty, new Thickness(0d)),
					Set(SfButton.CornerRadiusProperty, new CornerRadius(15d)),
					Set(VisualElement.WidthRequestProperty, 150d)
				}
			};
			resources.Add("TextButton", textButton);

			resources.Add("IconButton", new Style(typeof(SfButton))
			{
				BasedOn = textButton,
				Setters = { Set(VisualElement.WidthRequestProperty, 80d) }
			});

			var textButtonLabel = new Style(typeof(Label))
			{
				Setters =
				{
					Set(Label.FontSizeProperty, 18d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
					SetDynamic(Label.TextColorProperty, "PrimaryColor")
				}
			};
			resources.Add("TextButtonLabel", textButtonLabel);

			resources.Add("IconButtonLabel", new Style(typeof(Label))
			{
				BasedOn = textButtonLabel,
				Setters =
				{
					Set(Label.FontFamilyProperty, "MaterialSymbols"),
					Set(Label.FontSizeProperty, 30d)
				}
			});

			resources.Add("contentGrid", new Style(typeof(Grid))
			{
				Setters =
				{
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					SetDynamic(VisualElement.BackgroundColorProperty, "PrimaryColor"),
					Set(View.VerticalOptionsProperty, LayoutOptions.Fill),
					Set(Layout.SafeAreaEdgesProperty, noSafeArea)
				}
			});

			resources.Add("NavTitleGrid", new Style(typeof(Grid))
			{
				Setters =
				{
					SetDynamic(VisualElement.BackgroundColorProperty, "PrimaryColor"),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					Set(View.VerticalOptionsProperty, LayoutOptions.Fill),
					Set(VisualElement.HeightRequestProperty, navTitleHeight),
					Set(Grid.RowProperty, 0),
					Set(View.MarginProperty, new Thickness(0d)),
					Set(Grid.ColumnSpanProperty, 2),
					Set(Layout.SafeAreaEdgesProperty, noSafeArea)
				}
			});

			resources.Add("NavBarGrid", new Style(typeof(Grid))
			{
				Setters =
				{
					SetDynamic(VisualElement.BackgroundColorProperty, "LightBackground"),
					Set(Layout.SafeAreaEdgesProperty, noSafeArea),
					Set(Grid.RowDefinitionsProperty, new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star))),
					Set(Grid.RowProperty, 1),
					Set(Grid.ColumnProperty, 0)
				}
			});

			resources.Add("navToggleButton", new Style(typeof(SfButton))
			{
				Setters =
				{
					SetDynamic(SfButton.BackgroundProperty, "PrimaryColor"),
					Set(SfButton.CornerRadiusProperty, new CornerRadius(0d)),
					Set(ButtonBase.FontFamilyProperty, "MaterialSymbols"),
					Set(ButtonBase.FontSizeProperty, 24d),
					Set(Grid.RowProperty, 0),
					Set(Grid.ColumnProperty, 0),
					Set(VisualElement.HeightRequestProperty, navTitleHeight),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Start),
					Set(ButtonBase.HorizontalTextAlignmentProperty, TextAlignment.Center),
					SetDynamic(SfButton.TextColorProperty, "LightBackground"),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(VisualElement.WidthRequestProperty, 50d),
					Set(VisualElement.ZIndexProperty, 1),
					Set(View.MarginProperty, navMargin)
				}
			});

			resources.Add("navTitleLabel", new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "LightBackground"),
					SetDynamic(VisualElement.BackgroundColorProperty, "PrimaryColor"),
					Set(VisualElement.HeightRequestProperty, navTitleHeight),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
					Set(Grid.RowProperty, 0),
					Set(Grid.ColumnProperty, 1),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
					Set(Label.FontSizeProperty, 20d),
					Set(View.MarginProperty, navMargin)
				}
			});

			resources.Add("navMenuButton", new Style(typeof(SfButton))
			{
				Setters =
				{
					SetDynamic(SfButton.BackgroundProperty, "LightBackground"),
					Set(SfButton.CornerRadiusProperty, new CornerRadius(0d)),
					Set(VisualElement.HeightRequestProperty, 50d),
					Set(VisualElement.WidthRequestProperty, 50d),
					SetDynamic(SfButton.TextColorProperty, "PrimaryColor")
				}
			});

			resources.Add("navMenuButtonSelected", new Style(typeof(SfButton))
			{
				Setters =
				{
					SetDynamic(SfButton.BackgroundProperty, "PrimaryColor"),
					Set(SfButton.CornerRadiusProperty, new CornerRadius(0d)),
					Set(VisualElement.HeightRequestProperty, 50d),
					Set(VisualElement.WidthRequestProperty, 50d),
					SetDynamic(SfButton.TextColorProperty, "LightBackground")
				}
			});

			resources.Add("navTextLabel", new Style(typeof(Label))
			{
				BasedOn = textButtonLabel,
				Setters = { Set(Label.FontSizeProperty, 14d) }
			});

			resources.Add("navMenuLabel", new Style(typeof(Label))
			{
				BasedOn = textButtonLabel,
				Setters =
				{
					Set(Label.FontFamilyProperty, "MaterialSymbols"),
					Set(Label.FontSizeProperty, 25d),
					SetDynamic(Label.TextColorProperty, "PrimaryColor")
				}
			});

			resources.Add("navMenuLabelActive", new Style(typeof(Label))
			{
				BasedOn = textButtonLabel,
				Setters =
				{
					Set(Label.FontFamilyProperty, "MaterialSymbols"),
					Set(Label.FontSizeProperty, 30d),
					SetDynamic(Label.TextColorProperty, "LightBackground")
				}
			});

			resources.Add("sfSwitches", new Style(typeof(SfSwitch))
			{
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, new VisualStateGroupList
					{
						new VisualStateGroup
						{
							Name = "CommonStates",
							States =
							{
								new VisualState { Name = "On", Setters = { Set(SfSwitch.SwitchSettingsProperty, Track("PrimaryColor")) } },
								new VisualState { Name = "Off", Setters = { Set(SfSwitch.SwitchSettingsProperty, Track("Gray300")) } },
								new VisualState { Name = "OnDisabled", Setters = { Set(SfSwitch.SwitchSettingsProperty, Track("Gray400")) } },
								new VisualState { Name = "OffDisabled", Setters = { Set(SfSwitch.SwitchSettingsProperty, Track("Gray400")) } }
							}
						}
					})
				}
			});

			resources.Add("sfComboBox", new Style(typeof(SfComboBox))
			{
				Setters =
				{
					SetStatic(VisualElement.BackgroundColorProperty, "Blue300Accent"),
					SetStatic(Syncfusion.Maui.Inputs.DropDownControls.DropDownListBase.DropDownBackgroundProperty, "Blue300Accent"),
					SetStatic(SfComboBox.DropDownIconColorProperty, "PrimaryColor"),
					Set(SfDropdownEntry.IsClearButtonVisibleProperty, false),
					Set(SfComboBox.IsEditableProperty, false),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(View.MarginProperty, new Thickness(20d, 20d, 0d, 0d)),
					Set(VisualElement.HeightRequestProperty, 40d),
					Set(VisualElement.WidthRequestProperty, 150d),
					SetStatic(Syncfusion.Maui.Inputs.DropDownControls.DropDownListBase.SelectionTextHighlightColorProperty, "Blue300Accent"),
					SetStatic(Syncfusion.Maui.Inputs.DropDownControls.DropDownListBase.SelectedDropDownItemBackgroundProperty, "Blue100Accent"),
					SetStatic(SfDropdownEntry.StrokeProperty, "PrimaryDark")
				}
			});

			resources.Add("scrollViews", new Style(typeof(ScrollView))
			{
				Setters =
				{
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					Set(ScrollView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
					Set(View.VerticalOptionsProperty, LayoutOptions.Fill),
					Set(ScrollView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never),
					Set(ScrollView.OrientationProperty, ScrollOrientation.Both)
				}
			});

			resources.Add("tabItems", new Style(typeof(SfTabItem))
			{
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, new VisualStateGroupList
					{
						new VisualStateGroup
						{
							States =
							{
								new VisualState { Name = "Normal", Setters = { SetDynamic(SfTabItem.TextColorProperty, "TabText") } },
								new VisualState { Name = "Selected", Setters = { SetDynamic(SfTabItem.TextColorProperty, "TabTextActive") } }
							}
						}
					})
				}
			});

			resources.Add("sfDataGrid", new Style(typeof(SfDataGrid))
			{
				Setters =
				{
					Set(View.MarginProperty, new Thickness(0d, 20d, 0d, 20d)),
					Set(SfDataGrid.AutoGenerateColumnsModeProperty, AutoGenerateColumnsMode.None),
					Set(SfDataGrid.ColumnWidthModeProperty, ColumnWidthMode.Fill),
					Set(VisualElement.MaximumWidthRequestProperty, 700d),
					Set(SfDataGrid.AllowDeletingProperty, false),
					Set(SfDataGrid.AllowSwipingProperty, true),
					Set(SfDataGrid.MaxSwipeOffsetProperty, 50d),
					Set(SfDataGrid.SwipeOffsetModeProperty, DataGridSwipeOffsetMode.Auto),
					Set(SfDataGrid.CopyOptionProperty, DataGridCopyOption.CopyData | DataGridCopyOption.IncludeFormat),
					Set(SfDataGrid.PasteOptionProperty, DataGridPasteOption.None),
					Set(SfDataGrid.GridLinesVisibilityProperty, GridLinesVisibility.Both),
					Set(SfDataGrid.HeaderGridLinesVisibilityProperty, GridLinesVisibility.Both),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					Set(View.VerticalOptionsProperty, LayoutOptions.Start),
					Set(SfDataGrid.SelectionModeProperty, DataGridSelectionMode.Multiple),
					Set(SfDataGrid.SelectionUnitProperty, DataGridSelectionUnit.Row),
					Set(SfDataGrid.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Always),
					Set(SfDataGrid.AllowAsyncScrollingProperty, true)
				}
			});

			resources.Add("sfDataGridHeaderCell", new Style(typeof(DataGridCell))
			{
				Setters =
				{
					Set(DataGridCell.FontSizeProperty, 14d),
					Set(DataGridCell.FontAttributesProperty, FontAttributes.Bold),
					SetDynamic(DataGridCell.TextColorProperty, "LabelText")
				}
			});

			resources.Add("sfDataGridCell", new Style(typeof(DataGridCell))
			{
				Setters =
				{
					Set(DataGridCell.FontSizeProperty, 14d),
					SetDynamic(DataGridCell.TextColorProperty, "LabelText")
				}
			});

			var cardShadow = new Shadow { Opacity = 0.1f, Radius = 8f, Offset = new Point(0d, 2d) };
			((Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)cardShadow).SetDynamicResource(Shadow.BrushProperty, "ShadowColor");

			resources.Add("gridCardBorder", new Style(typeof(Border))
			{
				Setters =
				{
					SetDynamic(VisualElement.BackgroundColorProperty, "CardBackground"),
					Set(View.MarginProperty, new Thickness(0d, 16d, 0d, 0d)),
					Set(Border.PaddingProperty, new Thickness(20d)),
					Set(Border.StrokeThicknessProperty, 0d),
					Set(Border.StrokeShapeProperty, new RoundRectangle { CornerRadius = new CornerRadius(12d) }),
					Set(VisualElement.ShadowProperty, cardShadow)
				}
			});

			resources.Add("liveGraphData", new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "LabelText"),
					Set(Label.FontSizeProperty, 16d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					Set(View.MarginProperty, new Thickness(0d))
				}
			});

			resources.Add("LimitsEntry", new Style(typeof(SfNumericEntry))
			{
				Setters =
				{
					Set(SfNumericEntry.CustomFormatProperty, "F4"),
					Set(SfNumericEntry.FontSizeProperty, 18d),
					Set(VisualElement.HeightRequestProperty, 40d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
					Set(View.MarginProperty, new Thickness(0d)),
					Set(SfNumericEntry.PlaceholderProperty, "0.0000"),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(VisualElement.WidthRequestProperty, 100d)
				}
			});

			resources.Add("memoryChartTitle", new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "LabelText"),
					Set(Label.FontSizeProperty, 14d)
				}
			});

			var memoryDataLabel = new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "LabelText"),
					Set(Label.FontSizeProperty, 16d),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Center)
				}
			};
			resources.Add("memoryDataLabel", memoryDataLabel);

			var memoryDataStart = new Style(typeof(Label))
			{
				BasedOn = memoryDataLabel,
				Setters =
				{
					Set(View.MarginProperty, new Thickness(0d, 10d, 0d, 0d)),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Start)
				}
			};
			resources.Add("memoryDataStart", memoryDataStart);

			resources.Add("memoryDataEnd", new Style(typeof(Label))
			{
				BasedOn = memoryDataLabel,
				Setters =
				{
					Set(View.MarginProperty, new Thickness(0d, 10d, 10d, 0d)),
					Set(View.HorizontalOptionsProperty, LayoutOptions.End)
				}
			});

			var memoryLimitLabels = new Style(typeof(Label))
			{
				BasedOn = memoryDataStart,
				Setters =
				{
					Set(Label.FontSizeProperty, 20d),
					Set(View.MarginProperty, new Thickness(0d)),
					Set(Label.PaddingProperty, new Thickness(10d, 0d, 10d, 0d)),
					Set(Label.VerticalTextAlignmentProperty, TextAlignment.Center),
					Set(VisualElement.HeightRequestProperty, 35d),
					Set(View.HorizontalOptionsProperty, LayoutOptions.Fill),
					Set(Label.HorizontalTextAlignmentProperty, TextAlignment.Center),
					Set(View.VerticalOptionsProperty, LayoutOptions.Fill)
				}
			};
			resources.Add("memoryLimitLabels", memoryLimitLabels);

			resources.Add("memoryPass", new Style(typeof(Label))
			{
				BasedOn = memoryLimitLabels,
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, LimitStates(Colors.PaleGreen, Color.FromArgb("#c1c1c1"))),
					Set(Label.TextColorProperty, Colors.Black)
				}
			});

			resources.Add("memoryUpperFail", new Style(typeof(Label))
			{
				BasedOn = memoryLimitLabels,
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, LimitStates(Colors.LightCoral, Color.FromArgb("#b0b0b0"))),
					Set(Label.TextColorProperty, Colors.Black)
				}
			});

			resources.Add("memoryLowerFail", new Style(typeof(Label))
			{
				BasedOn = memoryLimitLabels,
				Setters =
				{
					Set(VisualStateManager.VisualStateGroupsProperty, LimitStates(Colors.PaleGoldenrod, Color.FromArgb("#d8d8d8"))),
					Set(Label.TextColorProperty, Colors.Black)
				}
			});

			resources.Add("infoTextLabel", new Style(typeof(Label))
			{
				Setters =
				{
					SetDynamic(Label.TextColorProperty, "LabelText"),
					Set(Label.FontSizeProperty, 16d),
					Set(View.VerticalOptionsProperty, LayoutOptions.Center)
				}
			});

			Resources = resources;
		}
	}
}
