/*
 * Sets the status page's title and its size from the screen, showing the busy overlay only while
 * the constructor runs.
 */
using lordanex.Helpers;
using lordanex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class StatusViewModel : BaseViewModel
    {
        #region Property Members
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        #endregion

        #region Public Properties
        public double PageHeightRequest
        {
            get { return _pageHeightRequest; }
            set { SetProperty(ref _pageHeightRequest, value); }
        }

        public double PageWidthRequest
        {
            get { return _pageWidthRequest; }
            set { SetProperty(ref _pageWidthRequest, value); }
        }
        #endregion

        #region Constructor
        public StatusViewModel()
        {
            App.ShowHideBusy(true, "Loading...");
            App.AddPageLoadLog("StatusView Page Loaded");

            Title = "STATUS";

            // Leaves 50 units of screen height free, e.g. 800 gives 750.
            PageHeightRequest = ScreenHeight - 50;
            PageWidthRequest = ScreenWidth;
            App.ShowHideBusy(false, "");
        }
        #endregion
    }
}
