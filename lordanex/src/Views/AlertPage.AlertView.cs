/*
 * Builds, in code, the view for each alert row on this page: a two-row grid with the creation date
 * and a send-method label on top and the message below. Every label binds to paths under
 * MobileNotifAuditDto on the row's binding context. Styles and colors come through FindResource,
 * which checks the page's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    public partial class AlertPage : ContentPage
    {
        /// <summary>
        /// A new DataTemplate is made on each read of this property, and the template calls
        /// CreateAlertView for every item, so each row gets its own grid and labels.
        /// </summary>
        public DataTemplate AlertTemplate => new DataTemplate(CreateAlertView);

        private View CreateAlertView()
        {
            // The first column is fixed at 150 units for the date and the second sizes to its
            // content; the top row is 10 units high and the bottom row 40.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 150 },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 10 },
                    new RowDefinition { Height = 40 }
                },
                Margin = new Thickness(5)
            };

            // TranslationY moves the label 4 units down after layout, so the 10-unit row height is
            // not changed.
            var dateLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindResource("LabelExtraSmall"),
                TranslationY = 4,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 0);
            dateLabel.SetBinding(Label.TextProperty, "MobileNotifAuditDto.DateCreated");
            grid.Children.Add(dateLabel);

            // This label shares cell (0,1) with mutedLabel, and both show SendMethod; WasNotified
            // and NotificationMute decide which of them is visible.
            var notifiedLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindResource("LabelExtraSmall_AlertPage"),
                TranslationY = 4,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(notifiedLabel, 0);
            Grid.SetColumn(notifiedLabel, 1);
            Grid.SetColumnSpan(notifiedLabel, 6);
            notifiedLabel.SetBinding(VisualElement.IsVisibleProperty, "MobileNotifAuditDto.WasNotified");
            notifiedLabel.SetBinding(Label.TextProperty, "MobileNotifAuditDto.SendMethod");
            // This label's color follows the app theme, while mutedLabel keeps the fixed warning
            // color.
            notifiedLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindResource("NuBlack"),
                (Color)FindResource("NuWhiteSmoke"));
            grid.Children.Add(notifiedLabel);

            var mutedLabel = new Label
            {
                Style = (Style)FindResource("LabelExtraSmall_AlertPage"),
                TranslationY = 4,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)FindResource("NuWarningDark")
            };
            Grid.SetRow(mutedLabel, 0);
            Grid.SetColumn(mutedLabel, 1);
            Grid.SetColumnSpan(mutedLabel, 6);
            mutedLabel.SetBinding(VisualElement.IsVisibleProperty, "MobileNotifAuditDto.NotificationMute");
            mutedLabel.SetBinding(Label.TextProperty, "MobileNotifAuditDto.SendMethod");
            grid.Children.Add(mutedLabel);

            // HeadTruncation cuts the start of a long message, so its end stays visible.
            var messageLabel = new Label
            {
                LineBreakMode = LineBreakMode.HeadTruncation,
                Style = (Style)FindResource("LabelSmall")
            };
            Grid.SetRow(messageLabel, 1);
            Grid.SetColumn(messageLabel, 0);
            Grid.SetColumnSpan(messageLabel, 2);
            messageLabel.SetBinding(Label.TextProperty, "MobileNotifAuditDto.Message");
            grid.Children.Add(messageLabel);

            return grid;
        }

        /// <summary>
        /// A key found in the page's own dictionary wins; otherwise the application dictionary is
        /// read by indexer, with no presence check.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
