using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAddClientPage : ContentPage
    {
        private readonly ViewAddClientViewModel _viewModel;

        public ViewAddClientPage()
        {
            InitializeComponent();
            // Each page instance builds a fresh view model, so no state carries over.
            BindingContext = _viewModel = new ViewAddClientViewModel();
        }
    }
}
