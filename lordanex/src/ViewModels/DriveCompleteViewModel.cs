/*
 * Builds the summary screen shown after a drive ends and uploads the recorded route. The
 * constructor reads the finished drive from App.TempData and the recorded points from
 * App.CurrentDriveList. It turns the last point's running totals into display strings and into
 * percentages of the active location's distance and time requirements, and fills DriveCollection
 * for the page. OkayCommand asks the data service for the rep's current status; when a list
 * history id comes back, it packs the summary and every point into a DriveHistory and posts it if
 * enough points were recorded. CurrentRepStatusDto is static, so the constructor's queued call and
 * OkayCommand both write the same value.
 */
using Newtonsoft.Json;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using lordanex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using static lordanex.App;

namespace lordanex.ViewModels
{
    public class DriveCompleteViewModel : BaseViewModel
    {
        #region "Members"

        /// <summary>
        /// Created once in the constructor as a DataRepository and used for both status lookups and
        /// for the drive upload.
        /// </summary>
        readonly IDataService _dataService;
        UserDetail _currentUser;
        double _pageHeightRequest;
        double _pageWidthRequest;
        double _pageHalfWidth;
        double _pageHalfHeight;
        bool _isDriveDashboardVisible;
        bool _isDriveDebugVisible;
        /// <summary>
        /// Multiplies a stored speed to get the miles-per-hour figure shown on the page; it is
        /// applied to the maximum speed and to the averaged point speed.
        /// </summary>
        public static double MetersPerSecondToMilesPerHour = 2.2369;
        public static double OneMeterAsMile = 0.000621371;
        private GeoHistory? _lastLocationGeoHistory;
        private string _totalDistance;
        private double _totalDistanceNum;
        private string _totalTime;
        private double _totalTimeNum;
        private string _avgSpeed;
        private string _distancePerc;
        private string _timePerc;
        private string _maxSpeed;
        private double _maxSpeedNum;
        private DriveStartStopDto? _driveCompletedDto;
        private Location _currentLocation;
        private Session _currentSession;
        private string _timeSummary;
        #endregion
        #region "Properties"
        public UserDetail CurrentUser { get { return _currentUser; } set { SetProperty(ref _currentUser, value); } }

        /// <summary>
        /// Filled once in the constructor with the same point objects held in App.CurrentDriveList;
        /// it stays null when no DriveStartStopDto is found.
        /// </summary>
        public ObservableRangeCollection<GeoHistory> DriveCollection { get; set; }

        public double PageHeightRequest { get { return _pageHeightRequest; } set { SetProperty(ref _pageHeightRequest, value); } }
        public double PageWidthRequest { get { return _pageWidthRequest; } set { SetProperty(ref _pageWidthRequest, value); } }
        public double PageHalfWidth { get { return _pageHalfWidth; } set { SetProperty(ref _pageHalfWidth, value); } }
        public double PageHalfHeight { get { return _pageHalfHeight; } set { SetProperty(ref _pageHalfHeight, value); } }

        public bool IsDriveDashboardVisible { get { return _isDriveDashboardVisible; } set { SetProperty(ref _isDriveDashboardVisible, value); } }
        public bool IsDriveDebugVisible { get { return _isDriveDebugVisible; } set { SetProperty(ref _isDriveDebugVisible, value); } }
        /// <summary>
        /// Holds DriveCompletedDto.LocationGeo, whose TotalDistance, TotalSeconds and MaxSpeed are
        /// read as whole-drive totals. Unlike the other properties, the setter only assigns the
        /// field and raises no property-change notification.
        /// </summary>
        public GeoHistory? LastLocationGeoHistory
        {
            get { return _lastLocationGeoHistory; }
            set
            {
                if (_lastLocationGeoHistory != value)
                {
                    _lastLocationGeoHistory = value;
                }
            }
        }
        public string TotalDistance
        {
            get { return _totalDistance; }
            set { SetProperty(ref _totalDistance, value); }
        }

        public double TotalDistanceNum
        {
            get { return _totalDistanceNum; }
            set { SetProperty(ref _totalDistanceNum, value); }
        }
        public string TotalTime
        {
            get { return _totalTime; }
            set { SetProperty(ref _totalTime, value); }
        }
        public double TotalTimeNum
        {
            get { return _totalTimeNum; }
            set { SetProperty(ref _totalTimeNum, value); }
        }
        public string AvgSpeed
        {
            get { return _avgSpeed; }
            set { SetProperty(ref _avgSpeed, value); }
        }

        public string DistancePerc
        {
            get { return _distancePerc; }
            set { SetProperty(ref _distancePerc, value); }
        }
        public string TimePerc
        {
            get { return _timePerc; }
            set { SetProperty(ref _timePerc, value); }
        }

        public string MaxSpeed
        {
            get { return _maxSpeed; }
            set { SetProperty(ref _maxSpeed, value); }
        }

        public double MaxSpeedNum
        {
            get { return _maxSpeedNum; }
            set { SetProperty(ref _maxSpeedNum, value); }
        }
        public DriveStartStopDto? DriveCompletedDto
        {
            get { return _driveCompletedDto; }
            set { SetProperty(ref _driveCompletedDto, value); }
        }

        public Location CurrentLocation
        {
            get { return _currentLocation; }
            set { SetProperty(ref _currentLocation, value); }
        }
        public Session CurrentSession { get { return _currentSession; } set { SetProperty(ref _currentSession, value); } }
        public string TimeSummary { get { return _timeSummary; } set { SetProperty(ref _timeSummary, value); } }
        /// <summary>
        /// Static, so every instance shares it; the last status lookup to finish, from the
        /// constructor or from OkayCommand, decides its value.
        /// </summary>
        public static RepStatusDto? CurrentRepStatusDto { get; set; }
        /// <summary>
        /// Each read of the getter builds a new Command. Running it pops one navigation level and
        /// then goes to the absolute home route, without uploading anything.
        /// </summary>
        public Command CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Shell.Current.GoToAsync("..");
                        await Shell.Current.GoToAsync($"///home");
                    });
                });
            }
        }
        /// <summary>
        /// The upload path. It ends the drive in one of four ways: upload attempted, drive too
        /// short, no customer visit, or no status returned. Only the status-returned paths navigate
        /// home, and a failed upload does not.
        /// </summary>
        public Command OkayCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        ShowHideBusy(true, "Processing...");
                        // Fetched again here rather than reusing the constructor's result, so the
                        // ListHistoryId used for the upload is the current one. It reads
                        // CurrentSession and CurrentLocation, which the constructor set.
                        CurrentRepStatusDto = await _dataService.RepStatus(CurrentSession.PersonId, App.Session.CurrentListId, 0, CurrentLocation.TimeOffset);
                        // When the lookup returns null, none of the branches below run; the busy
                        // indicator is hidden further down and the page stays open.
                        if (CurrentRepStatusDto != null)
                        {
                            {
                                
                                // A positive ListHistoryId is required; it becomes the
                                // DriveHistory's HistoryId and is also passed to the upload call.
                                if (CurrentRepStatusDto.ListHistoryId > 0)
                                {
                                    CurrentSession.UserDetails.GuestFirstName = CurrentRepStatusDto.GuestFirstName;
                                    CurrentSession.UserDetails.GuestLastName = CurrentRepStatusDto.GuestLastName;
                                    CurrentSession.UserDetails.GuestComment = CurrentRepStatusDto.GuestComment;

                                    // Copies the summary values the constructor computed.
                                    // DriveCompletedDto is dereferenced here, so this path expects
                                    // the constructor to have found a DriveStartStopDto in
                                    // App.TempData. DriveId starts at 0.
                                    DriveHistory driveHistory = new DriveHistory
                                    {
                                        DriveId = 0,
                                        Distance = TotalDistance,
                                        TotalDistance = TotalDistanceNum,
                                        RecDistance = DistancePerc,
                                        DriveTime = TotalTime,
                                        TotalTime = TotalTimeNum,
                                        RecDriveTime = TimePerc,
                                        AvgSpeed = AvgSpeed,
                                        MaxSpeed = MaxSpeed,
                                        MaxSpeedNum = MaxSpeedNum,
                                        StartDateTime = DriveCompletedDto.DriveStarted.ToString(),
                                        EndDateTime = DriveCompletedDto.DriveEnded.ToString(),
                                        LocationId = CurrentLocation.LocationId,
                                        PersonId = CurrentSession.PersonId,
                                        HistoryId = CurrentRepStatusDto.ListHistoryId,
                                        TimeOffset = CurrentLocation.TimeOffset
                                    };
                                    // Each point is copied twice: senderGeoList keeps full records
                                    // that are attached as LocationGeoHistory, and slimGeoHistory
                                    // keeps only the route fields that are serialized into
                                    // RouteData.
                                    List<LocationGeoHistory> senderGeoList = new List<LocationGeoHistory>();
                                    List<GeoHistory> slimGeoHistory = new List<GeoHistory>();
                                    //Lets drop all the things we don't need in a json...
                                    foreach (GeoHistory historyItem in App.CurrentDriveList)
                                    {
                                        // RepDriveId copies driveHistory.DriveId, which is 0 at
                                        // this point. MaxSpeed takes the drive-wide MaxSpeedNum in
                                        // mph, not the point's own value. TotalDistance arrives
                                        // already rounded to two places by the constructor loop.
                                        LocationGeoHistory geo = new LocationGeoHistory
                                        {
                                            GeoId = historyItem.Id,
                                            LocationId = historyItem.LocationId,
                                            PersonId = historyItem.PersonId,
                                            Lat = historyItem.Latitude,
                                            Lon = historyItem.Longitude,
                                            Speed = historyItem.Speed,
                                            GeoTime = historyItem.DriveTime,
                                            UpListHistoryId = historyItem.HistoryId,
                                            DistanceClicks = historyItem.Distance,
                                            RepDriveId = driveHistory.DriveId,
                                            MaxSpeed = MaxSpeedNum,
                                            TotalDistance = historyItem.TotalDistance,
                                            TotalTime = historyItem.TotalSeconds
                                        };
                                        senderGeoList.Add(geo);
                                        GeoHistory gHistory = new GeoHistory
                                        {
                                            Id = historyItem.Id,
                                            Latitude = historyItem.Latitude,
                                            Longitude = historyItem.Longitude,
                                            Speed = historyItem.Speed,
                                            Distance = historyItem.Distance,
                                            MaxSpeed = historyItem.MaxSpeed,
                                            TotalDistance = historyItem.TotalDistance,
                                            TotalSeconds = historyItem.TotalSeconds,
                                            DriveTime = historyItem.DriveTime
                                        };
                                        slimGeoHistory.Add(gHistory);
                                    }
                                    // The slim list is serialized with default Json.NET settings,
                                    // so every public property of each GeoHistory is written,
                                    // including those left at default values.
                                    driveHistory.RouteData = JsonConvert.SerializeObject(slimGeoHistory);
                                    driveHistory.LocationGeoHistory = senderGeoList;
                                    // At least 11 points are needed to upload; a drive of exactly
                                    // 10 points takes the "too short" branch and is discarded
                                    // without being sent.
                                    if (slimGeoHistory.Count > 10)
                                    {
                                        bool uploadSuccess = await _dataService.DriveHistoryAddAsync(driveHistory, CurrentRepStatusDto.ListHistoryId);
                                        // On success the user is sent home; on failure only an
                                        // error toast is shown, and the page stays open with its
                                        // summary intact.
                                        if (uploadSuccess)
                                        {
                                            App.Toast("Drive uploaded!", AppConstants.TypeOfToast.Info, "top", 3);
                                            App.NavigateHomeTwoStep();
                                            App.ShowHideBusy(false, "Processing...");
                                        } else
                                        {
                                            App.Toast("Problem uploading drive!", AppConstants.TypeOfToast.Error, "bottom", 10);
                                            App.ShowHideBusy(false, "Processing...");
                                        }

                                    }
                                    else
                                    {
                                        // A short drive is not sent at all, but the user still
                                        // returns home as after a successful upload.
                                        App.Toast("This drive was too short", AppConstants.TypeOfToast.Warning, "top", 10);
                                        App.ShowHideBusy(false, "Processing...");
                                        App.NavigateHomeTwoStep();
                                    }                                    
                                }
                                else
                                {
                                    // Without a positive ListHistoryId, the drive is not uploaded
                                    // and the user is sent home.
                                    App.Toast("You need to be with customer!", AppConstants.TypeOfToast.Warning, "top", 6);
                                    App.ShowHideBusy(false, "Processing...");
                                    App.NavigateHomeTwoStep();
                                }
                            }                                                     
                        }
                       
                        // Runs after every path, including a null status, so the indicator is
                        // hidden even when no branch ran; on the other paths it repeats an earlier
                        // hide.
                        App.ShowHideBusy(false, "Processing...");


                    });
                });
            }
        }

        /// <summary>
        /// Switches between the dashboard and the debug view, so exactly one of the two flags is
        /// true after each run.
        /// </summary>
        public Command DebugCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (IsDriveDashboardVisible)
                        {
                            IsDriveDashboardVisible = false;
                            IsDriveDebugVisible = true;
                        } else
                        {
                            IsDriveDashboardVisible = true;
                            IsDriveDebugVisible = false;
                        }

                    });
                });
            }
        }
        #endregion
        /// <summary>
        /// The summary is computed synchronously here, while the status lookup is only queued on
        /// the main thread, so the totals are normally in place before the guest names arrive.
        /// </summary>
        public DriveCompleteViewModel()
        {
            AddPageLoadLog("DriveCompleteView Page Loaded");
            ShowHideBusy(true, "Loading...");
            _dataService = new DataRepository();

            // Set before the queued call below reads them, also when there is no drive to sum up.
            CurrentLocation = App.SessionGetActiveLocation(false);
            CurrentSession = App.Session;

            // This is queued and only prefills the guest names shown on the page.
            Device.BeginInvokeOnMainThread(async () =>
            {
                CurrentRepStatusDto = await _dataService.RepStatus(CurrentSession.PersonId, App.Session.CurrentListId, 0, CurrentLocation.TimeOffset); //Get list/drive/visit
                if (CurrentRepStatusDto != null)
                {
                    if(CurrentRepStatusDto.ListHistoryId > 0)
                    {
                        CurrentSession.UserDetails.GuestFirstName = CurrentRepStatusDto.GuestFirstName;
                        CurrentSession.UserDetails.GuestLastName = CurrentRepStatusDto.GuestLastName;
                        CurrentSession.UserDetails.GuestComment = CurrentRepStatusDto.GuestComment;
                    }
                }
            });

            // With no recorded points, or when TempData is not a DriveStartStopDto, every summary
            // property keeps its default value and DriveCollection stays null.
            if (App.CurrentDriveList != null)
            {
                

                try
                {
                    if (App.TempData != null)
                    {
                        if (App.TempData as DriveStartStopDto != null)
                        {
                            DriveCompletedDto = App.TempData as DriveStartStopDto;
                            LastLocationGeoHistory = DriveCompletedDto.LocationGeo;
                            CurrentUser = CurrentSession.UserDetails;
                            // Both cast to DateTime, so a missing start or end time throws and is
                            // handled by the catch below. The "h:mm tt" format turns 14:05 into
                            // "2:05 PM", with the AM/PM designator taken from the current culture.
                            DateTime start = (DateTime)DriveCompletedDto.DriveStarted;
                            DateTime stop = (DateTime)DriveCompletedDto.DriveEnded;
                            TimeSummary = "Drive started at " + start.ToString("h:mm tt") + " and ended " + stop.ToString("h:mm tt");
                            // ScreenHeight and ScreenWidth are App's static members, reached
                            // through the static using.
                            PageHeightRequest = ScreenHeight;
                            PageWidthRequest = ScreenWidth;
                            PageHalfWidth = ScreenWidth / 2;
                            PageHalfHeight = ScreenHeight / 2;
                            // The stored total is divided by 1.609 and labelled miles. For
                            // example, 20 becomes 12.4301, which "#.##" shows as "12.43"; trailing
                            // zeros are dropped, so 16.09 shows as "10".
                            TotalDistance = (LastLocationGeoHistory.TotalDistance / 1.609).ToString("#.##") + " miles";
                            // This is the same value unformatted; it is sent as
                            // DriveHistory.TotalDistance.
                            TotalDistanceNum = LastLocationGeoHistory.TotalDistance / 1.609;
                            TimeSpan time = TimeSpan.FromSeconds((int)LastLocationGeoHistory.TotalSeconds);
                            // Whole minutes of the span, hours included: 3754 seconds shows "62 min".
                            TotalTime = ((int)time.TotalMinutes).ToString() + " min";
                            // Raw seconds from the last point, kept for the upload alongside the
                            // minute string.
                            TotalTimeNum = LastLocationGeoHistory.TotalSeconds;
                            // The miles are divided by the location's required distance and
                            // rounded to a whole percent. For example, a total of 12.872 gives 8
                            // miles; against a requirement of 10, that is "80% of 10 miles".
                            DistancePerc = Math.Round(((LastLocationGeoHistory.TotalDistance / 1.609) / CurrentLocation.DriveDistReq * 100), 0).ToString() + "% of " + CurrentLocation.DriveDistReq.ToString() + " miles";
                            // The seconds are compared with the required minutes times 60. For
                            // example, 1800 seconds against 45 minutes (2700 seconds) is 66.67,
                            // which Math.Round makes "67% of 45 minutes".
                            TimePerc = Math.Round((LastLocationGeoHistory.TotalSeconds / (CurrentLocation.DriveTimeReq * 60) * 100), 0).ToString() + "% of " + CurrentLocation.DriveTimeReq.ToString() + " minutes";
                            // The stored maximum is scaled by the constant and formatted with
                            // "###", which rounds. For example, 20 times 2.2369 is 44.738, shown
                            // as "45 mph".
                            MaxSpeed = (LastLocationGeoHistory.MaxSpeed * MetersPerSecondToMilesPerHour).ToString("###") + " mph";
                            MaxSpeedNum = (LastLocationGeoHistory.MaxSpeed * MetersPerSecondToMilesPerHour);
                            // Collects every point's speed so the average below covers the whole
                            // drive, not just the last point.
                            List<double> lstSpeed = new List<double>();
                            IsDriveDashboardVisible = true;
                            IsDriveDebugVisible = false;
                            DriveCollection = new ObservableRangeCollection<GeoHistory>();
                            DriveCollection.Clear();
                            foreach (var r in App.CurrentDriveList)
                            {
                                lstSpeed.Add(r.Speed);
                                // Rounds each point's TotalDistance to two places on the shared
                                // point objects, so the page list and the later upload in
                                // OkayCommand both see the rounded values.
                                r.TotalDistance = Math.Round(r.TotalDistance, 2);
                                DriveCollection.Add(r);
                            }

                            // A plain mean over all points, including stationary ones. If the
                            // drive list is empty, Average throws, and the catch below leaves
                            // AvgSpeed unset.
                            AvgSpeed = (lstSpeed.Average() * MetersPerSecondToMilesPerHour).ToString("###") + " mph";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only logs the message; any properties set before the exception keep their
                    // values, and construction continues.
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
            // Hides the loading indicator once the synchronous summary is done, even though the
            // queued status lookup may still be running.
            ShowHideBusy(false, "Loading...");
        }
    }
}
