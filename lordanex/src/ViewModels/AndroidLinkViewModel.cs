/*
 * Backs the Android link page. The constructor logs the page load, and BackCommand returns the
 * user home through App.NavigateHomeTwoStep.
 */
namespace lordanex.ViewModels
{
    using Acr.UserDialogs;
    using lordanex.Helpers;
    using lordanex.Models;
    using Xamarin.Forms;

    public class AndroidLinkViewModel : BaseViewModel
    {
        public AndroidLinkViewModel()
        {
            App.AddPageLoadLog("AndroidLinkView Page Loaded");
        }

        public Command BackCommand
        {
            // Each read of this property builds a new Command.
            get
            {
                return new Command((obj) =>
                {
                    App.NavigateHomeTwoStep();
                });
            }
        }
    }
}
