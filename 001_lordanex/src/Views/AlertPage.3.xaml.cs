using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ContentPage
    {
        /// <summary>
        /// Layout is compiled at build time, so markup errors fail the build.
        /// </summary>
        public AlertPage()
        {
            // Must run first; named elements from the markup stay null until it returns.
            InitializeComponent();
        }
    }
}
