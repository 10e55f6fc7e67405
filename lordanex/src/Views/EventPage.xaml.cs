/*
 * Creates one EventViewModel per page, binds the page to it, and has it run its data-loading
 * command each time the page appears.
 */
using lordanex.ViewModels;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventPage : ContentPage
    {
        private EventViewModel _viewModel;

        public EventPage()
        {
            InitializeComponent();
            Title = "EVENTS";

            _viewModel = new EventViewModel();

            BindingContext = _viewModel;

        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, not only the first, so returning to the page reloads data
            // into the same bound view model.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
