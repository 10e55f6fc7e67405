/*
 * Code-behind for the drives page that builds one view model in its constructor and uses it as the
 * binding context. It runs the view model's appearing command each time the page shows. It turns
 * taps on calendar inline events into a LoadMapFromId message that carries the tapped event's
 * ClassId.
 */
using lordanex.ViewModels;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriveViewPage : ContentPage
    {
        private DriveViewViewModel _viewModel;

        public DriveViewPage()
        {
            InitializeComponent();
            Title = "DRIVES";
            _viewModel = new DriveViewViewModel();
            BindingContext = _viewModel;
            calendar.InlineItemTapped += Calendar_InlineItemTapped;
        }

        protected override void OnAppearing()
        {
            // Executes before base.OnAppearing, so the view model's command starts ahead of the
            // base page logic.
            _viewModel.OnAppearing.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void Calendar_InlineItemTapped(object sender, InlineItemTappedEventArgs e)
        {
            // Only subscribers listening for DriveMessage under the name "DriveMessage" receive
            // this.
            MessagingCenter.Send<DriveMessage>(new DriveMessage { StartOrStop = "LoadMapFromId", Id = e.InlineEvent.ClassId.ToString() }, "DriveMessage");
        }
    }
}
