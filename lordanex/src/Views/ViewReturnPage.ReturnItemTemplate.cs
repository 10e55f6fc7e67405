/*
 * Builds the list-row template for returns, where each cell is a two-row grid holding a themed
 * card bound to its item.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.ViewModels;
using lordanex.Services;
using System.Runtime.CompilerServices;
using static Xamarin.Essentials.Permissions;
using System.Net.Http;

namespace lordanex.Views
{
    public partial class ViewReturnPage : ContentPage
    {
        private DataTemplate CreateReturnItemTemplate()
        {
            // The factory runs for each cell the list creates, so no cell shares its grid or card
            // with another.
            return new DataTemplate(() =>
            {
                // Rows are auto-sized then one unit high; only row 0 gets content.
                var grid = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,1"),
                    Style = (Style)FindResource("GridAddCard")
                };

                var card = new ListViewCardControl
                {
                    WidthRequest = 800d,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HasShadow = false
                };
                Grid.SetRow(card, 0);
                // Path "." hands the whole bound item to UserDetails rather than one of its
                // properties.
                card.SetBinding(ListViewCardControl.UserDetailsProperty, ".");
                // The first resource applies in the light theme, the second in dark.
                card.SetOnAppTheme(Frame.BorderColorProperty, FindResource("NuLightGray"), FindResource("NuGray"));
                card.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("NuWhite"), FindResource("NuBlack"));

                grid.Children.Add(card);

                return new ViewCell { View = grid };
            });
        }
	}
}
