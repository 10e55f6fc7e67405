/*
 * Compiled-XAML page that loads its layout, sets its title and binds a fresh view model for its
 * bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using lordanex.ViewModels;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AndroidLinkPage : ContentPage
    {
        AndroidLinkViewModel _viewModel;
        public AndroidLinkPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so this title replaces any title given in the XAML.
            Title = "ANDROID LINk";
            _viewModel = new AndroidLinkViewModel();
            BindingContext = _viewModel;
        }
    }
}
