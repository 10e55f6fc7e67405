/*
 * Builds the profile page and binds it to the session's user details, which it first updates with
 * the active location's name.
 */
using lordanex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Shows the signed-in user's card with the active location's name.
        /// </summary>
        public ProfilePage()
        {
            InitializeComponent();
            // With no session, user is null, so the location step is skipped and the page binds to
            // null.
            var user = App.Session?.UserDetails;
            if (user != null)
            {
                // This writes into the shared session's user object. It writes null when no
                // location is active.
                user.LocationName = App.SessionGetActiveLocation()?.Name;
            }

            BindingContext = user;
        }
    }
}
