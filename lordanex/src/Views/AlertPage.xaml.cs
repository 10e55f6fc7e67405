/*
 * Builds the alerts page in code: a search bar row above a tab view whose three headers sit at the
 * bottom (YESTERDAY, TODAY, MTD). Each tab holds its own pull-to-refresh list, but all three bind
 * to the same view-model properties, so they show the same items. The constructor builds the view
 * tree before assigning an AlertViewModel as BindingContext, and each appearance runs the view
 * model's OnAppearing command. Changing tabs recolors the header labels so the selected one is
 * black and the others gray.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.ViewModels;
using System;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using lordanex.Models;
using Syncfusion.XForms.TabView;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ContentPage
    {
        /// <summary>
        /// The header labels are kept as fields so TabViewHeaderColor can recolor them after the
        /// tree is built.
        /// </summary>
        private SfTabView tabView;
        private Grid btnYesterday;
        private Label lblYesterday;
        private Grid btnToday;
        private Label lblToday;
        private Grid btnMtd;
        private Label lblMtd;

        private readonly AlertViewModel _viewModel;

        public AlertPage()
        {
            InitializeComponent();
            // Bindings created in InitializeComponent take their values once this context is set;
            // the field keeps the view model for OnAppearing.
            BindingContext = _viewModel = new AlertViewModel();
        }

        protected override void OnAppearing()
        {
            _viewModel.OnAppearing.Execute(null);
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it never pops the page;
            // the shell back button runs BackCommand instead.
            return true;
        }

        void SfTabView_SelectionChanged(System.Object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            TabViewHeaderColor(e.PreviousIndex, e.NewIndex);
        }

        /// <summary>
        /// Indices follow the order tabs are added in InitializeComponent: 0 yesterday, 1 today, 2
        /// MTD. Any other index leaves the colors unchanged. These explicit colors replace the
        /// app-theme colors set in CreateTabLabel.
        /// </summary>
        void TabViewHeaderColor(int prevIndex, int newIndex)
        {
            // for yesterday, change yesterday to black and today and mtd to grey
            if (newIndex == 0)
            {
                // this one uses resources in xaml so hard set it to black
                lblYesterday.TextColor = Color.Black;

                lblToday.TextColor = Color.Gray;
                lblMtd.TextColor = Color.Gray;
            }
            // if switching to today, set today to black and yesterday and mtd to grey
            else if (newIndex == 1)
            {
                lblToday.TextColor = Color.Black;
                lblYesterday.TextColor = Color.Gray;
                lblMtd.TextColor = Color.Gray;
            }
            // if mtd, set mtd to black and yesterday and today to grey
            else if (newIndex == 2)
            {

                lblMtd.TextColor = Color.Black;
                lblYesterday.TextColor = Color.Gray;
                lblToday.TextColor = Color.Gray;
            }
        }

        /// <summary>
        /// Every resource key used here must exist in the application resources with the cast type.
        /// The tab view starts on index 1, TODAY.
        /// </summary>
        private void InitializeComponent()
        {
            Style = (Style)Resource("BackgroundDefault");

            var backButtonBehavior = new BackButtonBehavior
            {
                IconOverride = new FontImageSource
                {
                    FontFamily = (string)Resource("LordanexFont"),
                    Glyph = IconFont.IconChevronLeft,
                    Color = Color.WhiteSmoke
                }
            };
            backButtonBehavior.SetBinding(BackButtonBehavior.CommandProperty, "BackCommand");
            Shell.SetBackButtonBehavior(this, backButtonBehavior);

            var searchBar = new SearchBarGridControl();
            searchBar.SetBinding(SearchBarGridControl.RepListViewsProperty, "SearchResults");
            searchBar.SetBinding(WidthRequestProperty, "PageWidthRequest");

            var searchBarStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Style = (Style)Resource("StackSearchBar")
            };
            Grid.SetRow(searchBarStack, 0);
            searchBarStack.Children.Add(searchBar);

            tabView = new SfTabView
            {
                BackgroundColor = Color.Transparent,
                TabHeaderPosition = TabHeaderPosition.Bottom,
                EnableSwiping = false,
                VisibleHeaderCount = 3,
                DisplayMode = TabDisplayMode.ImageWithText
            };
            Grid.SetRow(tabView, 1);
            tabView.SetBinding(HeightRequestProperty, "PageHeightRequest");
            tabView.SetBinding(WidthRequestProperty, "PageWidthRequest");
            tabView.SelectionChanged += SfTabView_SelectionChanged;
            tabView.SelectedIndex = 1;

            var selectionIndicator = new SelectionIndicatorSettings
            {
                Position = SelectionIndicatorPosition.Fill,
                StrokeThickness = 3
            };
            selectionIndicator.SetOnAppTheme(SelectionIndicatorSettings.ColorProperty, Resource("NuWhiteSmoke"), Resource("NuSelectionBlack"));
            tabView.SelectionIndicatorSettings = selectionIndicator;

            lblYesterday = CreateTabLabel("YESTERDAY", 20);
            btnYesterday = CreateTabHeader(IconFont.IconReportYesterday, lblYesterday);
            tabView.Items.Add(CreateAlertTab(btnYesterday, CreateAlertView));

            lblToday = CreateTabLabel("TODAY", 35);
            btnToday = CreateTabHeader(IconFont.IconReportToday, lblToday);
            btnToday.HorizontalOptions = LayoutOptions.CenterAndExpand;
            btnToday.VerticalOptions = LayoutOptions.CenterAndExpand;
            tabView.Items.Add(CreateAlertTab(btnToday, CreateAlertView));

            lblMtd = CreateTabLabel("MTD", 35);
            btnMtd = CreateTabHeader(IconFont.IconReportMtd, lblMtd);
            btnMtd.HorizontalOptions = LayoutOptions.CenterAndExpand;
            btnMtd.VerticalOptions = LayoutOptions.CenterAndExpand;
            tabView.Items.Add(CreateAlertTab(btnMtd, CreateAlertView));

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 60 },
                    new RowDefinition { Height = GridLength.Star }
                },
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            contentGrid.Children.Add(searchBarStack);
            contentGrid.Children.Add(tabView);

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            rootGrid.SetOnAppTheme(BackgroundColorProperty, Resource("NuWhite"), Resource("NuBlack"));
            rootGrid.Children.Add(contentGrid);

            Content = rootGrid;
        }

        /// <summary>
        /// Reads from application-level resources, not the page's own dictionary.
        /// </summary>
        static object Resource(string key)
        {
            return Xamarin.Forms.Application.Current.Resources[key];
        }

        /// <summary>
        /// The label goes in row 1 of the header grid, under the icon. The height differs per tab:
        /// 20 for YESTERDAY, 35 for the others.
        /// </summary>
        static Label CreateTabLabel(string text, double heightRequest)
        {
            var label = new Label
            {
                TranslationY = -5,
                Text = text,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                HeightRequest = heightRequest,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(label, 1);
            label.SetOnAppTheme(Label.TextColorProperty, Resource("NuCyanBlue"), Resource("NuLightGray"));
            return label;
        }

        static Grid CreateTabHeader(string glyph, Label label)
        {
            var icon = new FontImageSource
            {
                FontFamily = (string)Resource("LordanexFont"),
                Glyph = glyph
            };
            icon.SetOnAppTheme(FontImageSource.ColorProperty, Resource("NuCyanBlue"), Resource("NuLightGray"));

            var image = new Xamarin.Forms.Image
            {
                Source = icon,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(image, 0);

            var header = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            header.Children.Add(image);
            header.Children.Add(label);
            return header;
        }

        /// <summary>
        /// MeasureFirstItem sizes every row from the first item's measurement. The EmptyView text
        /// shows when the bound collection is empty.
        /// </summary>
        static SfTabItem CreateAlertTab(Grid header, Func<object> loadTemplate)
        {
            var alerts = new CollectionView
            {
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                Margin = new Thickness(15),
                EmptyView = "No alerts to display",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                SelectionMode = Xamarin.Forms.SelectionMode.None,
                ItemTemplate = new DataTemplate(loadTemplate)
            };
            alerts.SetBinding(ItemsView.ItemsSourceProperty, "FirstDataCollection", BindingMode.TwoWay);
            alerts.SetOnAppTheme(BackgroundColorProperty, Resource("NuWhite"), Resource("NuBlack"));

            var refreshView = new RefreshView { Content = alerts };
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            // With OneWay, the view model alone decides when the refresh spinner stops.
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing", BindingMode.OneWay);

            return new SfTabItem
            {
                SelectionColor = Color.Black,
                HeaderContent = header,
                Content = refreshView
            };
        }
    }
}
