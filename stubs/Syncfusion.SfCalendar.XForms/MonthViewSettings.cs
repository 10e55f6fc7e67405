// Stand-in for Syncfusion.SfCalendar.XForms.MonthViewSettings (licensed, no build for this machine): called members only.
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// The month view's look; InlineItemTemplate draws each event listed under a day, with the
    /// CalendarInlineEvent as its binding context.
    /// </summary>
    public class MonthViewSettings : BindableObject
    {
        public static readonly BindableProperty InlineItemTemplateProperty =
            BindableProperty.Create(nameof(InlineItemTemplate), typeof(DataTemplate), typeof(MonthViewSettings), null);

        public DataTemplate InlineItemTemplate
        {
            get { return (DataTemplate)GetValue(InlineItemTemplateProperty); }
            set { SetValue(InlineItemTemplateProperty, value); }
        }
    }
}
