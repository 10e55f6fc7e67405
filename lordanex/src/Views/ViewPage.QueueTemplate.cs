/*
 * Builds two item templates in code for this page: one shows each item's Name in a large label
 * style, the other wraps a card control bound to the whole item inside a styled grid. Both
 * templates resolve their styles through one lookup, which checks page resources before
 * application resources.
 */
using Newtonsoft.Json.Linq;
using lordanex.Models;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using lordanex.Services;


namespace lordanex.Views
{
    public partial class ViewPage : ContentPage
    {
        private DataTemplate CreateNameLabelTemplate()
        {
            // The factory runs once for each item shown, so every item gets its own label.
            return new DataTemplate(() =>
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, "Name", BindingMode.OneWay);
                label.Style = (Style)FindStaticResource("LabelLarge");
                label.HeightRequest = 30d;
                return label;
            });
        }

        private DataTemplate CreateThirdDataCardTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.Style = (Style)FindStaticResource("GridCard");

                var card = new CardViewControl();
                // The "." path hands the item itself, not one of its properties, to the card.
                card.SetBinding(CardViewControl.RepObjProperty, ".");
                grid.Children.Add(card);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page resources are checked first, so a page key shadows an application key with the
            // same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key gives null, and the Style casts above then leave the default styling.
            return null;
        }
    }
}
