using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ContentPage
    {
        public AlertPage()
        {
            // Loads the compiled XAML; its labels bind to MobileNotifAuditDto on BindingContext.
            InitializeComponent();
        }
    }
}
