/*
 * Builds the row template for a list on the return page, where each row is a grid holding a card
 * bound to the row's item, with colors that follow the app theme. Resource lookups check the page
 * first, then the application, and return null if the key is in neither.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    public partial class ViewReturnPage : ContentPage
    {
        private DataTemplate CreateReturnCardTemplate()
        {
            // The factory runs for each cell created, so every row gets its own grid and card.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1) }
                    },
                    Style = (Style)FindResource("GridAddCard")
                };

                var card = new ListViewCardControl
                {
                    WidthRequest = 800,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetRow(card, 0);
                // "." binds to the whole row item, not one of its members.
                card.SetBinding(ListViewCardControl.UserDetailsProperty, ".");
                card.SetValue(Frame.HasShadowProperty, false);
                // The first color applies in the light theme and the second in the dark.
                card.SetAppThemeColor(Frame.BorderColorProperty,
                    (Color)FindResource("NuLightGray"),
                    (Color)FindResource("NuGray"));
                card.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    (Color)FindResource("NuWhite"),
                    (Color)FindResource("NuBlack"));

                grid.Children.Add(card);

                return new ViewCell { View = grid };
            });
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
