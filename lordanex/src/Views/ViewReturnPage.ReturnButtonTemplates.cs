using Xamarin.Forms;

namespace lordanex.Views
{
    public partial class ViewReturnPage : ContentPage
    {
        /// <summary>
        /// Row template showing the long name of an entry as a return button.
        /// </summary>
        private DataTemplate CreateLongNameReturnTemplate()
        {
            // The factory runs per row, so no two rows share a button.
            return new DataTemplate(() => CreateReturnCell("LongName", LayoutOptions.EndAndExpand));
        }

        /// <summary>
        /// Row template showing the name of an entry as a return button.
        /// </summary>
        private DataTemplate CreateNameReturnTemplate()
        {
            return new DataTemplate(() => CreateReturnCell("Name", LayoutOptions.EndAndExpand));
        }

        /// <summary>
        /// Row template showing the name of an entry as a return button aligned to the end.
        /// </summary>
        private DataTemplate CreateNameReturnEndTemplate()
        {
            return new DataTemplate(() => CreateReturnCell("Name", LayoutOptions.End));
        }

        private ViewCell CreateReturnCell(string namePath, LayoutOptions verticalOptions)
        {
            // InputTransparent lets taps pass through the button to the row, so the list's own
            // selection handles them.
            var button = new Button
            {
                Margin = new Thickness(8, 4, 8, 4),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Style = FindResource("ButtonReturn") as Style
            };
            // If "ToUpper" is not found, the converter is null and the name shows unchanged; a
            // missing "ButtonReturn" style likewise leaves the default button look.
            button.SetBinding(Button.TextProperty, new Binding(namePath, converter: FindResource("ToUpper") as IValueConverter));
            button.VerticalOptions = verticalOptions;
            button.WidthRequest = 45;

            return new ViewCell { View = button };
        }
    }
}
