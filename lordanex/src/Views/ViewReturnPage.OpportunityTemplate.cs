/*
 * Builds the row template for lvReturnOpportunity, where each row is one styled button that shows
 * the item's uppercased status and runs a command from the list's own binding context. Resource
 * keys are looked up from the list outward, so a nearer dictionary wins over the page's and the
 * application's.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using lordanex.Controls;
using lordanex.ViewModels;

namespace lordanex.Views
{
    public partial class ViewReturnPage : ContentPage
    {
        /// <summary>
        /// Returning false keeps the default back handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        private DataTemplate CreateReturnOpportunityTemplate()
        {
            return new DataTemplate(() =>
            {
                var button = new Button
                {
                    HeightRequest = 35
                };
                button.SetBinding(Button.TextProperty, new Binding("StatusName", converter: (IValueConverter)FindStaticResource("ToUpper")));
                button.SetBinding(VisualElement.OpacityProperty, "ReturnOpportunityButtonOpacity");
                // The row's binding context is the item, so the command is read from the list's
                // BindingContext instead.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.ConvertSelectCommand", source: lvReturnOpportunity));
                // "." passes the whole bound item as the parameter.
                button.SetBinding(Button.CommandParameterProperty, ".");
                button.Margin = new Thickness(10, 5, 10, 5);
                button.Style = (Style)FindStaticResource("ButtonReturn");

                var item = new StackLayout { StyleId = "Item" };
                item.Children.Add(button);

                return new ViewCell { View = item };
            });
        }

        private object FindStaticResource(string key)
        {
            // Walks parent by parent, so the first matching dictionary wins.
            for (Element element = lvReturnOpportunity; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
            }

            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
                return pageValue;

            // Returns null when no level has the key.
            object resource = null;
            Application.Current?.Resources?.TryGetValue(key, out resource);
            return resource;
        }
    }
};
