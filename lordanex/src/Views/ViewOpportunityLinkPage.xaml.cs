/*
 * Shows the opportunity link screen, binding it to a view model it creates and passing the page's
 * appearing and disappearing events to that view model's commands.
 */
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOpportunityLinkPage : ContentPage
    {
        private ViewOpportunityLinkViewModel _viewModel;
        public ViewOpportunityLinkPage()
        {
            InitializeComponent();
            // Kept in a field so the lifecycle overrides call the same instance the bindings use.
            _viewModel = new ViewOpportunityLinkViewModel();
            BindingContext = _viewModel;
            Title = "OPPORTUNITY LINK";
        }

        protected override void OnAppearing()
        {
            _viewModel.OnAppearing.Execute(null);
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            _viewModel.OnDisappearing.Execute(null);
            base.OnDisappearing();
        }
    }
}
