/*
 * Defines a Xamarin.Forms page whose constructor only builds the layout from its paired XAML
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    public partial class RefreshLoginPage : ContentPage
    {
        public RefreshLoginPage()
        {
            InitializeComponent();
        }
    }
}
