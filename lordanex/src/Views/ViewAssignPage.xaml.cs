/*
 * Builds the page's XAML, binds it to a ViewAssignViewModel created with the page, and asks that
 * view model to reload its data each time the page appears.
 */
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAssignPage : ContentPage
    {
        ViewAssignViewModel _viewModel;

        public ViewAssignPage()
        {
            InitializeComponent();
            _viewModel = new ViewAssignViewModel();
            BindingContext = _viewModel;
        }
        protected override void OnAppearing()
        {
            // Runs on every appearance, not only the first, passing no command parameter.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();
        }

    }//class
}
