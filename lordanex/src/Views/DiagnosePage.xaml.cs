/*
 * Builds a Xamarin.Forms page that creates its own DiagnoseViewModel, binds to it, and forwards
 * the page's appearing and disappearing events to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.ViewModels;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosePage : ContentPage
    {
        DiagnoseViewModel _viewModel;

        public DiagnosePage()
        {
            InitializeComponent();
            Title = "DIAGNOSE CENTER";
            _viewModel = new DiagnoseViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // The view model exposes appearing as a command, run here with a null parameter, but
            // disappearing as a plain method.
            _viewModel.OnAppearing.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _viewModel.OnDisappearing();
            base.OnDisappearing();
        }
    }
}
