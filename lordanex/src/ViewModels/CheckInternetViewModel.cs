/*
 * Holds page sizing values taken from the screen dimensions, plus the last data error message,
 * which is read from App and then cleared so each message is consumed once.
 */
using lordanex.Models;
using lordanex.Services;
using lordanex.Views;
using Xamarin.Forms;

using System.Runtime.CompilerServices;

namespace lordanex.ViewModels
{
    public class CheckInternetViewModel : BaseViewModel
    {
		private double _pageHeightRequest;
		public double PageHeightRequest
		{
			get { return _pageHeightRequest; }
			set
			{
				SetProperty<double>(ref _pageHeightRequest, value, "PageHeightRequest");
			}
		}

		private double _pageWidthRequest;
		public double PageWidthRequest
		{
			get { return _pageWidthRequest; }
			set
			{
				SetProperty<double>(ref _pageWidthRequest, value, "PageWidthRequest");
			}
		}
		private double _pageHalfWidth;
		public double PageHalfWidth
		{
			get { return _pageHalfWidth; }
			set
			{
				SetProperty<double>(ref _pageHalfWidth, value, "PageHalfWidth");
			}
		}

		private string _lastErrorMessage;
		public string LastErrorMessage
		{
			get { return _lastErrorMessage; }
			set
			{
				SetProperty<string>(ref _lastErrorMessage, value, "LastErrorMessage");
			}
		}

		/// <summary>
		/// All values are set once here, between showing and hiding the busy indicator.
		/// </summary>
		public CheckInternetViewModel()
        {
			App.AddPageLoadLog($"CheckInternetViewModel Page Loaded");
			App.ShowHideBusy(true, "Loading...");

			// Half the screen width, e.g. a ScreenWidth of 360 gives 180.
			PageHalfWidth = ScreenWidth / 2d;
			PageHeightRequest = ScreenHeight;
			PageWidthRequest = ScreenWidth;
			LastErrorMessage = App.LastDataErrorMessage;
			// Clearing after the copy means a later instance shows an empty message unless App
			// sets a new one.
			App.LastDataErrorMessage = string.Empty;
			App.ShowHideBusy(false, "");
		}
	}
}
