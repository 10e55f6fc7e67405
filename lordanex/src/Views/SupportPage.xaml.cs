using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : ContentPage
    {
        private readonly SupportViewModel _viewModel;

        public SupportPage()
        {
            InitializeComponent();
            // Each page instance builds a fresh view model, so no state carries over.
            BindingContext = _viewModel = new SupportViewModel();
        }
    }
}
