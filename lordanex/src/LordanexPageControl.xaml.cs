/*
 * Grid-based control whose content comes from XAML markup that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LordanexPageControl : Grid
    {
        public LordanexPageControl()
        {
            // Builds the XAML-declared children into this Grid.
            InitializeComponent();
        }


    }
}
