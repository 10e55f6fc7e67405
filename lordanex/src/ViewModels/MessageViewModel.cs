/*
 * Sets the message center title and sizes the page from the screen dimensions, with no data
 * loading.
 */
using lordanex.Services;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class MessageViewModel : BaseViewModel
    {
        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set { SetProperty(ref _pageHeightRequest, value); }
        }

        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set { SetProperty(ref _pageWidthRequest, value); }
        }

        public MessageViewModel()
        {
            App.AddPageLoadLog("MessageView Page Loaded");

            App.ShowHideBusy(true, "Loading...");
            Title = "MESSAGE CENTER";

            // The height request is 50 less than the screen height, so an 800-high screen gives
            // 750, while the width matches the screen.
            PageHeightRequest = ScreenHeight - 50;
            PageWidthRequest = ScreenWidth;

            App.ShowHideBusy(false, "Loading...");
        }
    }
}
