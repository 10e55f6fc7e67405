using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventAddPage : ContentPage
    {
        private readonly EventAddViewModel _viewModel;

        public EventAddPage()
        {
            InitializeComponent();
            // The page creates its own view model, and nothing is passed in.
            BindingContext = _viewModel = new EventAddViewModel();
        }
    }
}
