/*
 * Gives the partial CustomButton class, a Button subclass, an empty parameterless constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Controls
{
    public partial class CustomButton : Button
    {
        public CustomButton()
        {
        }
    }
}
