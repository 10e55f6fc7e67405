/*
 * Holds the page width, half width and height sizes the view can bind to, each stored through
 * SetProperty with its property name passed explicitly. The constructor in the other part of this
 * class sets the width and height from the screen size.
 */
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public partial class ViewOpportunityViewModel : BaseViewModel
    {
        /// <summary>
        /// Set to ScreenWidth in the constructor, together with PageHeightRequest from
        /// ScreenHeight.
        /// </summary>
        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get => _pageWidthRequest;

            set => SetProperty(ref _pageWidthRequest, value, nameof(PageWidthRequest));
        }

        private double _pageHalfWidthRequest;
        public double PageHalfWidthRequest
        {
            get => _pageHalfWidthRequest;

            set => SetProperty(ref _pageHalfWidthRequest, value, nameof(PageHalfWidthRequest));
        }

        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get => _pageHeightRequest;

            set => SetProperty(ref _pageHeightRequest, value, nameof(PageHeightRequest));
        }

    }
}
