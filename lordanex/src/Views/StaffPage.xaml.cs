using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffPage : ContentPage
    {
        private readonly StaffViewModel _viewModel;

        public StaffPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new StaffViewModel();
        }

        protected override void OnAppearing()
        {
            // Staff data is reloaded every time the page appears, before the base step.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }
    }
}
