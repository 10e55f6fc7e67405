// Stand-in for Syncfusion.SfCalendar.XForms.SfCalendarStyles (licensed, no build for this machine): called members only.
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// The calendar's resource dictionary, merged into a page so the page can override its keys
    /// (such as SfCalendarDateSelectionColor). The stand-in calendar draws nothing, so it has no
    /// entries of its own.
    /// </summary>
    public class SfCalendarStyles : ResourceDictionary
    {
    }
}
