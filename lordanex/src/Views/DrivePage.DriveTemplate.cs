/*
 * Builds, in code, the item template for a list of drives: each item is a swipe view whose content
 * is a card grid with three bound labels above a thin separator line. CreateDriveTemplate calls
 * CreateViewDriveItem for both swipe sides and CreateDriveLabel once per label column. All three
 * resolve their styles, fonts and colours through FindResource.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using lordanex.ViewModels;

namespace lordanex.Views
{
    public partial class DrivePage : ContentPage
    {
        private DataTemplate CreateDriveTemplate()
        {
            // The factory runs each time the template is realized, so every item gets its own
            // swipe view, grid and swipe items instead of sharing instances.
            return new DataTemplate(() =>
            {
                var swipeView = new SwipeView
                {
                    LeftItems = new SwipeItems { CreateViewDriveItem() },
                    RightItems = new SwipeItems { CreateViewDriveItem() }
                };

                // Three auto-width columns hold the labels and the star column takes the leftover
                // width; row 0 is the 50-unit text row and row 1 is the 1-unit separator row.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(50) },
                        new RowDefinition { Height = new GridLength(1) }
                    },
                    RowSpacing = 8,
                    Style = (Style)FindResource("GridCard")
                };

                var separator = new BoxView
                {
                    Color = Color.WhiteSmoke,
                    HeightRequest = 1
                };
                Grid.SetRow(separator, 1);
                // Spanning all four columns lets the line run under the labels and the empty star
                // column across the full card width.
                Grid.SetColumnSpan(separator, 4);
                grid.Children.Add(separator);

                var startLabel = CreateDriveLabel("StartDateTime", 0);
                startLabel.Margin = new Thickness(5, 0, 0, 0);
                grid.Children.Add(startLabel);
                grid.Children.Add(CreateDriveLabel("Distance", 1));
                grid.Children.Add(CreateDriveLabel("DriveTime", 2));

                swipeView.Content = grid;
                return swipeView;
            });
        }

        private SwipeItem CreateViewDriveItem()
        {
            var item = new SwipeItem
            {
                IconImageSource = new FontImageSource
                {
                    FontFamily = (string)FindResource("LordanexFont"),
                    Glyph = IconFont.IconDrive
                }
            };
            item.SetOnAppTheme(SwipeItem.BackgroundColorProperty, FindResource("NuWhiteSmoke"), FindResource("NuWhiteSmoke"));
            // The command lives on the collection view's binding context, not on the item, so it
            // is reached through that source; the "." parameter passes the item's own bound drive.
            item.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ViewDriveCommand", source: collectionView));
            item.SetBinding(MenuItem.CommandParameterProperty, ".");
            return item;
        }

        /// <summary>
        /// Each label sits in row 0 and binds its text to the given property path on the item;
        /// callers pass columns 0 to 2.
        /// </summary>
        private Label CreateDriveLabel(string path, int column)
        {
            var label = new Label
            {
                Style = (Style)FindResource("LabelMedium"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Page resources take precedence, and the application's resources are searched only when
        /// the page lacks the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }
    }
}
