using Xamarin.Forms;

namespace lordanex.Controls
{
    /// <summary>
    /// Entry subclass the pages style through CustomEntryStyle; it gives platform renderers a
    /// distinct type to target.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
