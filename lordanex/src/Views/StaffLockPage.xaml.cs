using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffLockPage : ContentPage
    {
        private readonly StaffLockViewModel _viewModel;

        public StaffLockPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new StaffLockViewModel();
        }

        protected override void OnAppearing()
        {
            // Data is loaded anew every time the page appears, before the base appearing step.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }
    }
}
