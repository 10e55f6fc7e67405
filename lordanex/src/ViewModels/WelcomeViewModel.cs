/*
 * Picks the welcome view's help page address from the session role during construction, and offers
 * a command that navigates one level back.
 */
using lordanex.Views;
using System;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class WelcomeViewModel : BaseViewModel
    {
        public string WelcomeUrl { get; set; }

        public Command BackCommand
        {
            get
            {
                // Each read of this property builds a new Command, and the navigation is posted to
                // the main thread.
                return new Command((obj) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                        await Shell.Current.GoToAsync(".."));
                });
            }
        }

        public WelcomeViewModel()
        {
            App.AddPageLoadLog("WelcomeView Page Loaded");
            App.ShowHideBusy(true, "Loading...");

            // With no session the role is null, so the match fails and the else address is used.
            if (App.Session?.RoleId == (int)AppConstants.UserRoles.FloorOnly)
            {
                WelcomeUrl = "https://wiki.helpcenter.example/mobilerep/";

            }
            else
            {
                WelcomeUrl = "https://wiki.helpcenter.example/mobilemgr/";
            }
            App.ShowHideBusy(false, string.Empty);
        }
    }
}
