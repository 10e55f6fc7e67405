using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapRoutePage : ContentPage
    {
        private readonly MapRouteViewModel _viewModel;

        public MapRoutePage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new MapRouteViewModel();
        }

        protected override void OnAppearing()
        {
            _viewModel.OnAppearing.Execute(null);
            base.OnAppearing();
        }
    }
}
