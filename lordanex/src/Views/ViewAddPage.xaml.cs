/*
 * Xamarin.Forms page that creates its own view model, binds to it, and executes its
 * InitDataCommand whenever the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAddPage : ContentPage
    {
        ViewModels.ViewAddModel _viewModel;

        public ViewAddPage()
        {
            InitializeComponent();

            _viewModel = new ViewModels.ViewAddModel();
            BindingContext = _viewModel;
                }

        protected override void OnAppearing()
        {
            // Runs on every appearance, not just the first, so returning to the page re-executes
            // the command, passing null as its parameter.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();
        }


    }
}
