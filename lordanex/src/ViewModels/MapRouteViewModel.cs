/*
 * Shows the stats of one recorded drive on a map page and offers a command to close it. The
 * constructor takes the session and sizes the page from the screen. The OnAppearing command then
 * reads App.TempData, and only when it holds a DriveHistory does it do the rest of its work. It
 * looks up the driver's rep card in the session, writes the start and end times onto that card,
 * and copies the drive's distance, time, percentage and speed strings into the bound properties.
 * CloseMapCommand pops back to the previous page.
 */
using Newtonsoft.Json;
using lordanex.Services;
using System;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using lordanex.Models;

namespace lordanex.ViewModels
{
    public class MapRouteViewModel : BaseViewModel
    {
        #region Properties

        private UserDetail _currentUser;
        public UserDetail CurrentUser { get => _currentUser; set { SetProperty(ref _currentUser, value); } }

        private string _totalDistance;
        public string TotalDistance
        {
            get => _totalDistance;
            set { SetProperty(ref _totalDistance, value); }
        }

        private string _totalTime;
        public string TotalTime
        {
            get => _totalTime;
            set { SetProperty(ref _totalTime, value); }
        }

        private string _avgSpeed;
        public string AvgSpeed
        {
            get => _avgSpeed;
            set { SetProperty(ref _avgSpeed, value); }
        }

        private string _distancePerc;
        public string DistancePerc
        {
            get => _distancePerc;
            set { SetProperty(ref _distancePerc, value); }
        }

        private string _timePerc;
        public string TimePerc
        {
            get => _timePerc;
            set { SetProperty(ref _timePerc, value); }
        }

        private string _maxSpeed;
        public string MaxSpeed
        {
            get => _maxSpeed;
            set { SetProperty(ref _maxSpeed, value); }
        }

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

        private double _pageHalfWidth;
        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set { SetProperty(ref _pageHalfWidth, value); }
        }

        private double _pageHalfHeight;
        public double PageHalfHeight
        {
            get => _pageHalfHeight;
            set { SetProperty(ref _pageHalfHeight, value); }
        }

        private Session _currentSession;
        public Session CurrentSession
        {
            get => _currentSession;
            set { SetProperty(ref _currentSession, value); }
        }
        #endregion

        /// <summary>
        /// Page sizes are set here from the base ScreenHeight and ScreenWidth; for example, a
        /// screen 400 wide gives PageHalfWidth 200, and one 800 high gives PageHalfHeight 400.
        /// </summary>
        public MapRouteViewModel()
        {
            App.AddPageLoadLog("MapRouteView Page Loaded");

            CurrentSession = App.Session;

            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            PageHalfWidth = ScreenWidth / 2;
            PageHalfHeight = ScreenHeight / 2;
        }

        #region Command Methods

        public Command CloseMapCommand
        {
            get
            {
                return new Command
                (
                    execute: () =>
                    {
                        // Shell navigation touches the UI, so GoToAsync is dispatched to the main
                        // thread; ".." pops one level back.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Shell.Current.GoToAsync("..");
                        });
                    }
                );
            }
        }

        public Command OnAppearing
        {
            get
            {
                return new Command
                (
                execute: () =>
                {

                    // Any other TempData, including null, leaves every property as it was, which
                    // is null when the page first appears.
                    if(App.TempData is DriveHistory) 
                    {
                        var driveHistory = App.TempData as DriveHistory;

                        // Matches the drive's PersonId against the current session's reps; with no
                        // match CurrentUser is not cleared, so it stays null or keeps an earlier
                        // card.
                        Reps rep = App.SessionCurrentListReps().Where(x => x.PersonId == driveHistory.PersonId).FirstOrDefault();
                        if (rep != null)
                        {
                            CurrentUser = rep.UserCard;
                        }

                        // DateTime.Parse uses the current culture and throws FormatException if
                        // either stored string cannot be parsed, so none of the stats below would
                        // be set.
                        DateTime startDateTime = DateTime.Parse(driveHistory.StartDateTime);
                        DateTime endDateTime = DateTime.Parse(driveHistory.EndDateTime);

                        // LocationName is reused as the subtitle of the rep's card, e.g. "Drive
                        // started at 9:05 AM and ended 10:40 AM"; with no card there is none.
                        // "h:mm tt" shows no date, so a drive that crosses midnight reads as
                        // ending earlier than it started.
                        if (CurrentUser != null) CurrentUser.LocationName = "Drive started at " + startDateTime.ToString("h:mm tt") + " and ended " + endDateTime.ToString("h:mm tt");

                        // The stats are copied as the strings DriveHistory holds, with no
                        // formatting or unit conversion here; RecDistance and RecDriveTime feed
                        // the two percentage properties.
                        TotalDistance = driveHistory.Distance;
                        TotalTime = driveHistory.DriveTime;
                        DistancePerc = driveHistory.RecDistance;
                        TimePerc = driveHistory.RecDriveTime;
                        MaxSpeed = driveHistory.MaxSpeed;
                        AvgSpeed = driveHistory.AvgSpeed;

                    }
                }
                );
            }
        }

        #endregion
    }
}
