/*
 * Shows a Xamarin.Forms page titled APPLE LINK whose XAML bindings resolve against an
 * AppleLinkViewModel the page creates.
 */
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppleLinkPage : ContentPage
    {
        private AppleLinkViewModel _viewModel;

        public AppleLinkPage()
        {
            InitializeComponent();
            Title = "APPLE LINK";
            // Each page instance creates and keeps its own view model.
            _viewModel = new AppleLinkViewModel();
            BindingContext = _viewModel;
        }
    }
}
