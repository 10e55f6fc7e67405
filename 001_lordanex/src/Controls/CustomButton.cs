using Xamarin.Forms;

namespace lordanex.Controls
{
    public class CustomButton : Button
    {
        public double TextFontSize { get; set; }
        public LineBreakMode Mode { get; set; }
    }
}
