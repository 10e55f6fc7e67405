/*
 * Builds, in code, the cell template for a list of return items. Each cell is a two-row grid: the
 * item's name sits on top across both columns, with YES and NO buttons side by side below.
 * Resources are looked up in the page first and then in the application. A missing resource falls
 * back to a default, so the cell still builds. Each cell binds to the item's Name, Value,
 * IsMultipleSelectYesNo and IsEnabled, and taps go to the page's OnYesClicked and OnNoClicked
 * handlers.
 */
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    public partial class ViewReturnPage : ContentPage
    {
#pragma warning disable CS0649
        ListView listView;
#pragma warning restore CS0649

        /// <summary>
        /// Page-level resources win over app-wide ones with the same key. Returns null when neither
        /// has the key or no Application exists.
        /// </summary>
        object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        ViewCell CreateReturnItemCell()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // Fixed row heights of 20 for the name and 35 for the buttons, with two equal star
            // columns splitting the width in half.
            grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 35 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var lightColor = LookupResource("NuWhite");
            var darkColor = LookupResource("NuBlack");
            // If a theme resource is missing or isn't a Color, that theme gets Color.Default.
            grid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                lightColor is Color light ? light : Color.Default,
                darkColor is Color dark ? dark : Color.Default);

            var nameLabel = new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                Style = LookupResource("LabelSmallRoadToSale") as Style,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 0);
            Grid.SetColumnSpan(nameLabel, 2);
            // Without a "ToUpper" converter, the null converter leaves the name unchanged.
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: LookupResource("ToUpper") as IValueConverter));
            grid.Children.Add(nameLabel);

            var yesButton = new Button
            {
                Margin = new Thickness(0, 0, 4, 0)
            };
            Grid.SetRow(yesButton, 1);
            Grid.SetColumn(yesButton, 0);
            yesButton.Clicked += OnYesClicked;
            // Puts the item's Value on the button so the click handler can read it from the
            // sender.
            yesButton.SetBinding(Button.CommandParameterProperty, "Value");
            yesButton.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleSelectYesNo");
            // A dynamic resource means the style changes whenever the
            // "ButtonReturnYesNoNotSelected" resource is replaced.
            yesButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonReturnYesNoNotSelected");
            yesButton.Text = "YES";
            yesButton.HeightRequest = 40;
            yesButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            yesButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            grid.Children.Add(yesButton);

            var noButton = new Button
            {
                Margin = new Thickness(4, 0, 0, 0)
            };
            Grid.SetRow(noButton, 1);
            Grid.SetColumn(noButton, 1);
            noButton.Clicked += OnNoClicked;
            // Unlike YES, a NO tap both raises Clicked and runs the item's OnNoClickedCommand.
            noButton.SetBinding(Button.CommandProperty, "OnNoClickedCommand");
            noButton.SetBinding(Button.CommandParameterProperty, "Value");
            noButton.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleSelectYesNo");
            noButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonReturnYesNoNotSelected");
            noButton.Text = "NO";
            noButton.HeightRequest = 40;
            noButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            noButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            grid.Children.Add(noButton);

            return new ViewCell { View = grid };
        }
    }
}
