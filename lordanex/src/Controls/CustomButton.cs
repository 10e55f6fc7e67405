/*
 * Adds two plain auto-properties to Button; setting them raises no change notification.
 */
using Xamarin.Forms;

namespace lordanex.Controls
{
    public partial class CustomButton : Button
    {
        public double TextFontSize { get; set; }
        public LineBreakMode Mode { get; set; }
    }
}
