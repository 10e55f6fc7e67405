using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        private readonly ReportViewModel _viewModel;

        public ReportPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new ReportViewModel();
        }

        protected override void OnAppearing()
        {
            // The report data is loaded anew each time the page appears, before the base appearing
            // step.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }
    }
}
