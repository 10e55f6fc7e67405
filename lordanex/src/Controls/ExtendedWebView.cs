/*
 * Declares a WebView subclass whose empty constructor adds no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Controls
{
    public class ExtendedWebView : WebView
    {
        public ExtendedWebView()
        {
        }
    }
}
