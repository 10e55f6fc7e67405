/*
 * Builds the row template for lvNavigation so that each row is a single button wrapped in two
 * stack layouts. The button's text is the item's Name in upper case, and tapping it runs the page
 * view model's YesNoSingleSelectCommand with the item's Value.
 */
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    public partial class ViewReturnPage : ContentPage
    {
        /// <summary>
        /// Runs after InitializeComponent: lvNavigation and cpReturn are only set once the XAML
        /// is loaded.
        /// </summary>
        void LoadNavigationTemplate()
        {
            // The factory runs for each cell the list creates, so no row shares controls with
            // another.
            lvNavigation.ItemTemplate = new DataTemplate(() =>
            {
                var vcReturn = new ViewCell();

                var slFurther = new StackLayout();
                slFurther.HorizontalOptions = LayoutOptions.FillAndExpand;
                slFurther.Orientation = StackOrientation.Vertical;
                slFurther.VerticalOptions = LayoutOptions.End;
                slFurther.Spacing = 0;

                var slSelectionReset = new StackLayout();
                slSelectionReset.HorizontalOptions = LayoutOptions.FillAndExpand;
                slSelectionReset.Orientation = StackOrientation.Horizontal;
                slSelectionReset.VerticalOptions = LayoutOptions.Center;
                slSelectionReset.Spacing = 0;

                var btnReturn = new Button();
                // The row's BindingContext is the list item, so cpReturn is used as the source to
                // reach the page-level command instead.
                btnReturn.SetBinding(Button.CommandProperty, new Binding("BindingContext.YesNoSingleSelectCommand", source: cpReturn));
                // The item's Value tells the shared command which row was tapped.
                btnReturn.SetBinding(Button.CommandParameterProperty, "Value");
                // Both "ButtonReturn" and "ToUpper" must be defined in the application's
                // resources.
                btnReturn.Style = (Style)Application.Current.Resources["ButtonReturn"];
                btnReturn.SetBinding(Button.TextProperty, new Binding("Name", converter: (IValueConverter)Application.Current.Resources["ToUpper"]));
                btnReturn.Margin = new Thickness(0, 0, 0, 8);
                btnReturn.HeightRequest = 35;
                btnReturn.HorizontalOptions = LayoutOptions.FillAndExpand;
                btnReturn.VerticalOptions = LayoutOptions.EndAndExpand;

                slSelectionReset.Children.Add(btnReturn);
                slFurther.Children.Add(slSelectionReset);
                vcReturn.View = slFurther;
                return vcReturn;
            });
        }
    }
}
