/*
 * Shows a guidelines web page inside the page's web view. When no list is active it loads a fixed
 * page; otherwise the query string carries the active list's reps-on-point, return grace period
 * and rotation values.
 */
using lordanex.ViewModels;

using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuidelinesPage : ContentPage
    {
        private GuidelinesViewModel _viewModel;

        public GuidelinesPage()
        {
            InitializeComponent();
            Title = "GUIDELINES";
            _viewModel = new GuidelinesViewModel();
            BindingContext = _viewModel;

            // A null result means there is no active list, which selects the fixed page.
            List session = App.SessionGetActiveList();
            string URL = string.Empty;

            if (session == null)
            {
                URL = "https://wiki.queue-rules.example/guideline90/";
            }
            else
            {
                // Each value is appended unescaped, as its ToString text.
                URL = "https://wiki.queue-rules.example/guideline/?Reps=" + session.RepsOnPoint.ToString() + "&Grace=" + session.ReturnGracePeriodTop.ToString() + "&Rot=" + session.Rotation.ToString();
            }
            webViewFrame.Source = URL;
        }
    }
}
