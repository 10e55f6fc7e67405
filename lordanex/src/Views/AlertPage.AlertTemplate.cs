/*
 * Builds the item template for the alert list, one small grid per item bound to that item's
 * MobileNotifAuditDto. Row 0 shows the creation date beside the send method, and row 1 shows the
 * message. The send method appears in two stacked labels that differ only in their visibility
 * binding and text colour. Styles and colours are looked up in the application resources each time
 * a cell is created.
 */
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.Views
{
    public partial class AlertPage : ContentPage
    {
        private DataTemplate CreateAlertTemplate()
        {
            // The factory runs once per created cell, so each cell gets its own label instances.
            return new DataTemplate(() =>
            {
                // With no Grid.SetRow or SetColumn calls this label sits at row 0, column 0, the
                // fixed 150-unit column.
                var lblDate = new Label()
                {
                    TranslationY = 4,
                    Style = (Style)Application.Current.Resources["LabelExtraSmall"],
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                lblDate.SetBinding(Label.TextProperty, "MobileNotifAuditDto.DateCreated");
                lblDate.LineBreakMode = LineBreakMode.WordWrap;

                var lblStatus = new Label()
                {
                    TranslationY = 4,
                    Style = (Style)Application.Current.Resources["LabelExtraSmall_AlertPage"],
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // Shown only when the audit's WasNotified flag is true.
                lblStatus.SetBinding(Label.IsVisibleProperty, "MobileNotifAuditDto.WasNotified");

                // Uses NuBlack under the light theme and NuWhiteSmoke under the dark theme,
                // switching when the app theme changes.
                lblStatus.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["NuBlack"],
                                                                        (Color)Application.Current.Resources["NuWhiteSmoke"]);
                Grid.SetRow(lblStatus, 0);
                Grid.SetColumn(lblStatus, 1);
                Grid.SetColumnSpan(lblStatus, 6);
                lblStatus.SetBinding(Label.TextProperty, "MobileNotifAuditDto.SendMethod");
                lblStatus.LineBreakMode = LineBreakMode.WordWrap;


                // Shares lblStatus's cell and text but is shown by NotificationMute instead, in a
                // fixed warning colour that ignores the theme.
                var lblDND = new Label()
                {
                    TranslationY = 4,
                    Style = (Style)Application.Current.Resources["LabelExtraSmall_AlertPage"],
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                lblDND.SetBinding(Label.IsVisibleProperty, "MobileNotifAuditDto.NotificationMute");

                Grid.SetRow(lblDND, 0);
                Grid.SetColumn(lblDND, 1);
                Grid.SetColumnSpan(lblDND, 6);
                lblDND.SetBinding(Label.TextProperty, "MobileNotifAuditDto.SendMethod");
                lblDND.TextColor = (Color)Application.Current.Resources["NuWarningDark"];

                var lblMessage = new Label()
                {
                    Style = (Style)Application.Current.Resources["LabelSmall"],
                };
                Grid.SetRow(lblMessage, 1);
                Grid.SetColumn(lblMessage, 0);
                Grid.SetColumnSpan(lblMessage, 2);
                lblMessage.SetBinding(Label.TextProperty, "MobileNotifAuditDto.Message");
                // HeadTruncation trims the start of a long message, so its ending stays visible in
                // the 40-unit row.
                lblMessage.LineBreakMode = LineBreakMode.HeadTruncation;

                // TranslationY = 4 moves row-0 labels down after layout, without changing the
                // 10-unit row height.
                return new Grid()
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = 150 },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = 10 },
                        new RowDefinition { Height = 40 }
                    },
                    Margin = 5,
                    Children =
                    {
                        lblDate,
                        lblStatus,
                        lblDND,
                        lblMessage
                    }

                };
            });
        }
    }
}
