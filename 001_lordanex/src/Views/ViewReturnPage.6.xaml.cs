using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.ViewModels;
using lordanex.Services;
using System.Runtime.CompilerServices;
using lordanex.Objects;
using static Xamarin.Essentials.Permissions;
using System.Net.Http;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewReturnPage : ContentPage
    {
        private DataTemplate CreateReturnItemTemplate()
        {
            // The factory runs once per cell, so each row gets its own grid and card.
            return new DataTemplate(() =>
            {
                // The card row sizes to its content; the second row is fixed at 1 unit.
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
                // "." binds the whole row item, not one of its properties.
                card.SetBinding(ListViewCardControl.UserDetailsProperty, ".");
                // Light-theme value comes first, dark second.
                card.SetOnAppTheme(Frame.BorderColorProperty, FindResource("NuLightGray"), FindResource("NuGray"));
                card.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("NuWhite"), FindResource("NuBlack"));

                grid.Children.Add(card);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key overrides an app
        /// key of the same name. Returns null when neither holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
	}
}
