using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusPage : ContentPage
    {
        private readonly StatusViewModel _viewModel;

        public StatusPage()
        {
            InitializeComponent();
            // A fresh view model comes with each page instance.
            BindingContext = _viewModel = new StatusViewModel();
        }
    }
}
