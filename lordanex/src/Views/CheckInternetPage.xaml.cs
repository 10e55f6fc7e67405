/*
 * Builds a connection-problem page: it titles the page, binds a fresh view model, closes the Shell
 * flyout and loads a help page into the web view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInternetPage : ContentPage
    {
        private ViewModels.CheckInternetViewModel _viewModel;

        public CheckInternetPage()
        {
            // This must run first, because it creates webViewFrame, which is used below.
            InitializeComponent();
            Title = "CONNECTION ISSUE";
            _viewModel = new ViewModels.CheckInternetViewModel();
            BindingContext = _viewModel;
            Shell.Current.FlyoutIsPresented = false;

            // The string is converted implicitly to a URL web view source.
            webViewFrame.Source = "https://wiki.help.example/connection/";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
