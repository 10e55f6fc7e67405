// Stand-in for Syncfusion.SfCalendar.XForms.CalendarInlineEvent and CalendarEventCollection (licensed, no build for this machine): called members only.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// One event on the calendar; ClassId carries the caller's own key.
    /// </summary>
    public class CalendarInlineEvent
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string Subject { get; set; }

        public Color Color { get; set; }

        public string ClassId { get; set; }
    }

    public class CalendarEventCollection : ObservableCollection<CalendarInlineEvent>
    {
    }

    public class InlineItemTappedEventArgs : EventArgs
    {
        internal InlineItemTappedEventArgs(CalendarInlineEvent inlineEvent)
        {
            InlineEvent = inlineEvent;
        }

        public CalendarInlineEvent InlineEvent { get; }
    }
}
