/*
 * Backs the update page. The constructor sizes the page and picks its message from App.TempData.
 * UpdateCommand opens the store listing for the running platform. CancelCommand asks first:
 * confirming goes home, and declining opens the same store listing.
 */
using lordanex.Models;
using lordanex.Views;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class UpdateAppViewModel : BaseViewModel
    {
        #region Public Properties

        private string _upgradeText;
        public string UpgradeText
        {
            get => _upgradeText;
            set => SetProperty(ref _upgradeText, value);
        }

        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }

        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        private double _pageHalfWidth;
        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set => SetProperty(ref _pageHalfWidth, value);
        }

        public Command CancelCommand
        {
            get => new Command(async () =>
            {
                // "OKAY" confirms cancelling the update and goes home; CANCEL goes on to the store
                // update.
                var answer = await Shell.Current.DisplayAlert("Confirm", "Are you sure you want to cancel update? Things may not work as expected and you will lose out on all the new goodness!", "OKAY", "CANCEL");

                if (answer)
                {
                    // "///home" is an absolute Shell route, so it replaces the navigation stack
                    // instead of pushing onto it.
                    await Shell.Current.GoToAsync("///home");
                }
                else
                {
                    await LoadUpdatePateAsync();
                }
            });
        }

        public Command UpdateCommand
        {
            get => new Command(async () =>
            {
                await LoadUpdatePateAsync();
            }
            );
        }
        #endregion

        public UpdateAppViewModel()
        {
            App.AddPageLoadLog("UpdateAppView Page Loaded");


            App.ShowHideBusy(true, "Loading...");

            PageHalfWidth = ScreenWidth / 2;
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            // App.TempData must hold a boxed int when this page is created, because the direct
            // cast throws for any other type; 99999 selects the inactive-profile message, and any
            // other int selects the out-of-date message.
            if ((int)App.TempData == 99999)
            {
                UpgradeText = @"Your profile is no longer active, contact support if this is not correct";
            }
            else
            {
                UpgradeText = @"Your application is out of date, click okay below to update";
            }

            

            App.ShowHideBusy(false, "");
        }

        /// <summary>
        /// Chooses the store address from Device.RuntimePlatform: Android gets the Play Store
        /// listing, while iOS and every other platform get the App Store listing. The chosen
        /// address then opens through Xamarin.Essentials Browser.
        /// </summary>
        async Task LoadUpdatePateAsync()
        {
            string appStore = null;
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    appStore = "https://play.google.com/store/apps/details?id=PLAY_STORE_APP_ID&rdid=PLAY_STORE_APP_ID";
                    break;

                case Device.iOS:
                    appStore = "https://itunes.apple.com/us/app/lordanex-mobile/idAPP_STORE_ID?ls=1&mt=8";
                    break;

                default:
                    appStore = "https://itunes.apple.com/us/app/lordanex-mobile/idAPP_STORE_ID?ls=1&mt=8";
                    break;
            }

            await Xamarin.Essentials.Browser.OpenAsync(appStore);
        }
    }
}
