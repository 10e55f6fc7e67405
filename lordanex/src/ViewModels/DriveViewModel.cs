/*
 * Backs a drive screen that shows past drives as a list and as calendar events, opens a map for a
 * chosen drive, and starts, cancels or ends a recorded drive. OnRefresh pulls the history from the
 * data service into both views, and the visibility flags switch the screen between list, calendar,
 * map and recording layouts. The constructor reads the active location's required time and
 * distance and subscribes to two MessagingCenter channels. "DriveMessage" is used in both
 * directions: this class sends "LoadMap", "Start" and "Stop", and it reacts only to
 * "LoadMapFromId". "DriveDisplayMessage" feeds live speed, distance and time, which are turned
 * into mph and progress percentages.
 */
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class DriveViewModel : BaseViewModel
    {
        #region Declerations
        /// <summary>
        /// Bound list of past drives, cleared and refilled by OnRefresh; each entry's StartDateTime
        /// is rewritten as display text before it is added.
        /// </summary>
        public ObservableRangeCollection<DriveHistory> FirstDataCollection { get; set; }
        /// <summary>
        /// Raw history returned by the service, searched by the "LoadMapFromId" handler; it stays
        /// null until the first refresh assigns it.
        /// </summary>
        public List<DriveHistory> DriveHistoryList { get; set; }
        /// <summary>
        /// Filled with one inline event per history entry, whose ClassId carries that drive's Id as
        /// text.
        /// </summary>
        public override CalendarEventCollection CalendarInlineEvents { get; set; } = new CalendarEventCollection();
        /// <summary>
        /// Static, so it is shared by every instance; it is overwritten by each RepStatus call in
        /// OnAppearing and StartDriveCommand.
        /// </summary>
        public static RepStatusDto CurrentRepStatusDto { get; set; }


        private IDataService _dataService;

        /// <summary>
        /// Multiplying metres per second by this gives miles per hour: 10 m/s gives 22.369, which
        /// the display handler rounds to 22.
        /// </summary>
        public static double MetersPerSecondToMilesPerHour = 2.2369;
        /// <summary>
        /// Metres-to-miles factor: 1609 metres times this is about 1.0 mile.
        /// </summary>
        public static double OneMeterAsMile = 0.000621371;

        private lordanex.Models.DriveHistory _selectedHistoryOption;
        private UserDetail _currentUser;
        /// <summary>
        /// IsNotRecording and IsRecording are separate fields that the commands set as opposite
        /// values; the screen starts in the not-recording state.
        /// </summary>
        private bool _isNotRecording = true;
        private bool _isRecording;
        private bool _isListHistoryVisible = true;
        private bool _isCalendarHistoryVisible = true;
        private bool _isDriveDashboardVisible;


        private int _id;
        private int _locationId;
        private int _personId;
        private int _driveId;
        private int? _historyId;
        private DateTime _driveStarted;
        private DateTime? _driveEnded;
        private TimeSpan _driveTime;
        private double _latitude;
        private double _longitude;
        private double _speed;
        private string _speedText;
        private DateTime _time;
        private double _distance;
        private double _maxSpeed;
        private string _maxSpeedText;
        private double _totalDistance;
        private double _totalTime;
        private double _totalSeconds;
        private string _status;

        private int _driveDistMin;
        private int _driveDistReq;
        private int _driveDistMax;
        private int _driveTimeMin;
        private int _driveTimeReq;
        private int _driveTimeMax;
        private double _timePercentage;
        private double _distancePercentage;
        private double _distancePointerPercentage;

        /// <summary>
        /// Orange until the first display update picks a colour from DistancePercentage.
        /// </summary>
        private Color _threeStageDistanceColor = Color.Orange;
        private string _timeString;
                             
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private double _pageHalfWidth;
        private double _pageHalfHeight;

        private bool _isIconPositionListVisible = true;
        private bool _isDriveHistoryVisible;
        private bool _isDriveHistoryMapVisible;
        private bool _isIconScheduleVisible;

        private string _driveMessage;

        private bool _isShowingMap;

        /// <summary>
        /// Counts OnAppearing runs. The auto-start check is skipped on the first appearance and
        /// runs on every later one.
        /// </summary>
        private int nCount;
        #endregion Declerations
        
        #region Getter\Setter
        /// <summary>
        /// SetProperty's result is ignored, so the branch runs on every assignment, even with the
        /// same value. A drive switches to the map layout, is stored in App.SelectedDrive, and
        /// triggers a "LoadMap" message; null restores the list and calendar layout and clears
        /// App.SelectedDrive.
        /// </summary>
        public lordanex.Models.DriveHistory SelectedHistoryOption { get { return _selectedHistoryOption; } set { SetProperty(ref _selectedHistoryOption, value); if (value != null) { IsDriveHistoryVisible = false; IsDriveHistoryMapVisible = true; IsCalendarHistoryVisible = false; IsIconPositionListVisible = false; IsIconScheduleVisible = false; IsNotRecording = false; DriveMessage = "Start Drive?"; App.SelectedDrive = _selectedHistoryOption; MessagingCenter.Send(new DriveMessage { StartOrStop = "LoadMap" }, "DriveMessage"); } else { IsDriveHistoryVisible = false; IsDriveHistoryMapVisible = false; IsCalendarHistoryVisible = true; IsIconPositionListVisible = true; IsIconScheduleVisible = false; IsNotRecording = true; IsRecording = false; DriveMessage = "Start Drive?"; App.SelectedDrive = null; } } }
        public UserDetail CurrentUser { get { return _currentUser; } set { SetProperty(ref _currentUser, value); } }
        public bool IsNotRecording { get { return _isNotRecording; } set { SetProperty(ref _isNotRecording, value); } }
        public bool IsRecording { get { return _isRecording; } set { SetProperty(ref _isRecording, value); } }
        public bool IsListHistoryVisible { get { return _isListHistoryVisible; } set { SetProperty(ref _isListHistoryVisible, value); } }
        public bool IsCalendarHistoryVisible { get { return _isCalendarHistoryVisible; } set { SetProperty(ref _isCalendarHistoryVisible, value); } }
        public bool IsDriveDashboardVisible { get { return _isDriveDashboardVisible; } set { SetProperty(ref _isDriveDashboardVisible, value); } }




        public int Id { get { return _id; } set { SetProperty(ref _id, value); } }
        public int LocationId { get { return _locationId; } set { SetProperty(ref _locationId, value); } }
        public int PersonId { get { return _personId; } set { SetProperty(ref _personId, value); } }
        public int DriveId { get { return _driveId; } set { SetProperty(ref _driveId, value); } }
        public int? HistoryId { get { return _historyId; } set { SetProperty(ref _historyId, value); } }
        public DateTime DriveStarted { get { return _driveStarted; } set { SetProperty(ref _driveStarted, value); } }
        public DateTime? DriveEnded { get { return _driveEnded; } set { SetProperty(ref _driveEnded, value); } }
        public TimeSpan DriveTime { get { return _driveTime; } set { SetProperty(ref _driveTime, value); } }
        public double Latitude { get { return _latitude; } set { SetProperty(ref _latitude, value); } }
        public double Longitude { get { return _longitude; } set { SetProperty(ref _longitude, value); } }
        public double Speed { get { return _speed; } set { SetProperty(ref _speed, value); } }
        public string SpeedText { get { return _speedText; } set { SetProperty(ref _speedText, value); } }
        public DateTime Time { get { return _time; } set { SetProperty(ref _time, value); } }
        public double Distance { get { return _distance; } set { SetProperty(ref _distance, value); } }
        public double MaxSpeed { get { return _maxSpeed; } set { SetProperty(ref _maxSpeed, value); } }
        public string MaxSpeedText { get { return _maxSpeedText; } set { SetProperty(ref _maxSpeedText, value); } }
        public double TotalDistance { get { return _totalDistance; } set { SetProperty(ref _totalDistance, value); } }
        public double TotalTime { get { return _totalTime; } set { SetProperty(ref _totalTime, value); } }
        public double TotalSeconds { get { return _totalSeconds; } set { SetProperty(ref _totalSeconds, value); } }
        public string Status { get { return _status; } set { SetProperty(ref _status, value); } }
        public int DriveDistMin { get { return _driveDistMin; } set { SetProperty(ref _driveDistMin, value); } }
        public int DriveDistReq { get { return _driveDistReq; } set { SetProperty(ref _driveDistReq, value); } }
        public int DriveDistMax { get { return _driveDistMax; } set { SetProperty(ref _driveDistMax, value); } }
        public int DriveTimeMin { get { return _driveTimeMin; } set { SetProperty(ref _driveTimeMin, value); } }
        public int DriveTimeReq { get { return _driveTimeReq; } set { SetProperty(ref _driveTimeReq, value); } }
        public int DriveTimeMax { get { return _driveTimeMax; } set { SetProperty(ref _driveTimeMax, value); } }
        public double TimePercentage { get { return _timePercentage; } set { SetProperty(ref _timePercentage, value); } }
        public double DistancePercentage { get { return _distancePercentage; } set { SetProperty(ref _distancePercentage, value); } }
        public double DistancePointerPercentage { get { return _distancePointerPercentage; } set { SetProperty(ref _distancePointerPercentage, value); } }
        public Color ThreeStageDistanceColor { get { return _threeStageDistanceColor; } set { SetProperty(ref _threeStageDistanceColor, value); } }
        public string TimeString { get { return _timeString; } set { SetProperty(ref _timeString, value); } }
        public double PageHeightRequest { get { return _pageHeightRequest; } set { SetProperty(ref _pageHeightRequest, value); } }
        public double PageWidthRequest { get { return _pageWidthRequest; } set { SetProperty(ref _pageWidthRequest, value); } }
        public double PageHalfWidth { get { return _pageHalfWidth; } set { SetProperty(ref _pageHalfWidth, value); } }
        public double PageHalfHeight { get { return _pageHalfHeight; } set { SetProperty(ref _pageHalfHeight, value); } }
        public bool IsDriveHistoryVisible { get { return _isDriveHistoryVisible; } set { SetProperty(ref _isDriveHistoryVisible, value); } }
        public bool IsDriveHistoryMapVisible { get { return _isDriveHistoryMapVisible; } set { SetProperty(ref _isDriveHistoryMapVisible, value); } }
        public bool IsIconPositionListVisible { get { return _isIconPositionListVisible; } set { SetProperty(ref _isIconPositionListVisible, value); } }
        public bool IsIconScheduleVisible { get { return _isIconScheduleVisible; } set { SetProperty(ref _isIconScheduleVisible, value); } }

        public string DriveMessage { get { return _driveMessage; } set { SetProperty(ref _driveMessage, value); } }
        public bool IsShowingMap { get { return _isShowingMap; } set { SetProperty(ref _isShowingMap, value); } }
    

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand RefreshCommand => new Command(ExecuteRefreshCommand);

        private void ExecuteRefreshCommand()
        {

            // Ignores the request while a refresh is already flagged as running.
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            // The collection is emptied here and again inside OnRefresh.
            FirstDataCollection.Clear();

            OnRefresh.Execute(null);

            IsRefreshing = false;
        }

        #endregion Getter\Setter
        /// <summary>
        /// Logs the page load, then sets the initial layout and reads the active location's drive
        /// thresholds. It also registers the message handlers that drive the map and the live
        /// dashboard.
        /// </summary>
        public DriveViewModel()
        {
            App.AddPageLoadLog("DriveView Page Loaded");

            // The busy indicator stays up for the whole constructor and is hidden at its end.
            App.ShowHideBusy(true, "Loading...");

            _dataService = new DataRepository();
            FirstDataCollection = new ObservableRangeCollection<DriveHistory>();

            this.IsDriveDashboardVisible = true;
            this.IsDriveHistoryVisible = false;
            this.IsDriveHistoryMapVisible = false;
            this.IsCalendarHistoryVisible = true;

            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            // Half-size values are derived once from the screen size and do not change later.
            PageHalfWidth = ScreenWidth / 2;
            PageHalfHeight = ScreenHeight / 2;

            this.DriveMessage = "Start Drive?";

            // DriveTimeReq is treated as minutes and DriveDistReq as miles by the percentage
            // calculations in the display handler.
            var location = App.SessionGetActiveLocation(false);
            this.DriveDistMin = location.DriveDistMin;
            this.DriveDistReq = location.DriveDistReq;
            this.DriveDistMax = location.DriveDistMax;
            this.DriveTimeMin = location.DriveTimeMin;
            this.DriveTimeReq = location.DriveTimeReq;
            this.DriveTimeMax = location.DriveTimeMax;

            Title = "Drive";

            CurrentUser = App.Session.UserDetails;
            DriveStarted = DateTime.Now;





            // This handler also receives the "Start", "Stop" and "LoadMap" messages this class
            // sends itself, and it ignores them. Only "LoadMapFromId" with a non-empty Id matching
            // a loaded drive has an effect.
            MessagingCenter.Subscribe<DriveMessage>(this, "DriveMessage", message =>
            {
                if (message.StartOrStop == "LoadMapFromId")
                {
                    if (!string.IsNullOrEmpty(message.Id))
                    {
                        // int.Parse throws on an Id that is not a whole number.
                        var intId = int.Parse(message.Id);
                        if(DriveHistoryList != null)
                        {
                            var itm = DriveHistoryList.FirstOrDefault(x => x.Id == intId);
                            if(itm != null)
                            {
                                // Assigning the property already switches to the map and sends
                                // "LoadMap"; the following lines add the map flag and change the
                                // banner to "Drive History".
                                this.SelectedHistoryOption = itm;
                                this.IsIconPositionListVisible = false;
                                this.IsIconScheduleVisible = false;
                                this.IsShowingMap = true;
                                DriveMessage = "Drive History";
                                App.SelectedDrive = itm;
                            }
                        }
                    }
                }
                return;
            });

            // Copies each live update into the bound properties and turns speed and progress into
            // display values and a colour.
            MessagingCenter.Subscribe<DriveDisplayMessage>(this, "DriveDisplayMessage", message =>
            {
                Id = message.Id;
                LocationId = message.LocationId;
                PersonId = message.PersonId;
                HistoryId = message.HistoryId;

                Latitude = message.Latitude;
                Longitude = message.Longitude;

                // Speed arrives in metres per second and is shown as whole miles per hour.
                Speed = Math.Round(message.Speed * MetersPerSecondToMilesPerHour, 0);
                SpeedText = Speed.ToString() + " mph";

                // Distance is kept to two decimal places.
                Distance = Math.Round(message.Distance, 2);

                MaxSpeed = Math.Round(message.MaxSpeed * MetersPerSecondToMilesPerHour, 0);
                MaxSpeedText = MaxSpeed.ToString() + " mph";

                TotalDistance = Math.Round(message.TotalDistance, 2);
                TotalSeconds = message.TotalSeconds;
                Status = message.Status;

                // TotalSeconds against the required minutes: 900 seconds with a DriveTimeReq of 30
                // gives 900 / 1800 × 100 = 50. TotalSeconds is a double, so a DriveTimeReq of 0
                // yields Infinity or NaN instead of throwing.
                TimePercentage = Math.Round((TotalSeconds / (DriveTimeReq * 60)) * 100, 0);

                // Progress toward the required distance in miles (TotalDistance is in kilometres,
                // divided by 1.609 as on the drive complete page). For example, 2.4 km against 3
                // miles gives 50. TotalDistance is a double, so a DriveDistReq of 0 yields Infinity or NaN
                // rather than an exception.
                DistancePercentage = Math.Round((TotalDistance / 1.609 / DriveDistReq) * 100, 0);
                
                // Bands: up to 30 is red, above 30 up to 60 is green, and anything higher is
                // orange. NaN fails both comparisons, so it also ends up orange.
                if (DistancePercentage <= 30)
                {
                    ThreeStageDistanceColor = Color.Red;
                }
                else if (DistancePercentage <= 60)
                {
                    ThreeStageDistanceColor = Color.Green;
                }
                else
                {
                    ThreeStageDistanceColor = Color.Orange;
                }
            });

            App.ShowHideBusy(false, "Loading...");
        }

        /// <summary>
        /// Reloads the history on every appearance. From the second appearance on, it may start a
        /// drive when App.TempData holds a RepStatusDto whose status is HB_OnOpportunity.
        /// </summary>
        public Command OnAppearing => new Command(async () =>
        {
            OnRefresh.Execute(null);

            if (nCount > 0 && typeof(RepStatusDto).IsInstanceOfType(App.TempData))
            {
                var nRepStatus = (App.TempData as RepStatusDto);
                if (nRepStatus.StatusId == Defaults.Status.HB_OnOpportunity)
                {
                    var location = App.SessionGetActiveLocation(false);
                    var session = App.Session;
                    // Refreshes the rep's status from the service before deciding whether a drive
                    // may start.
                    CurrentRepStatusDto = await this._dataService.RepStatus(session.PersonId, App.Session.CurrentListId, 0, location.TimeOffset);
                    if (CurrentRepStatusDto.IsWithCustomer)
                    {
                        // With a customer the drive starts; otherwise a warning toast is shown and
                        // the cancel confirmation follows.
                        StartDriveCommand.Execute(null);
                    }
                    else
                    {
                        App.Toast("You must be with a customer to start drive", AppConstants.TypeOfToast.Warning, "top", 10);
                        CancelDriveCommand.Execute(null);


                    }
                }
            }
            nCount++;
        });

        /// <summary>
        /// Rebuilds both the list and the calendar from a single service call for the current
        /// location and person.
        /// </summary>
        public Command OnRefresh => new Command(async () =>
        {
            this.CalendarInlineEvents.Clear();
            this.FirstDataCollection.Clear();
                    
            // This empty list is replaced by the awaited result on the next statement.
            DriveHistoryList = new List<DriveHistory>();

            DriveHistoryList = await _dataService.DriveHistoryGetAsync(App.Session.CurrentLocationId, App.Session.PersonId);

            Color color;
            foreach (var newHistory in DriveHistoryList)
            {
                
                // Both timestamps are parsed from text; DateTime.Parse throws on a value it cannot
                // read.
                var nStart = DateTime.Parse(newHistory.StartDateTime);
                var nEnd = DateTime.Parse(newHistory.EndDateTime);
                

                // The entry's StartDateTime is replaced by a short display form (day name, day,
                // month, 12-hour time); nStart keeps the parsed value for the calendar.
                newHistory.StartDateTime = nStart.ToString("ddd d MMM h:mm tt");

                FirstDataCollection.Add(newHistory);

                color = Color.Silver;
                // Every event is silver, and its subject is the start time followed by the drive's
                // distance in parentheses.
                var newEvent = new CalendarInlineEvent()
                {
                    StartTime = nStart,
                    EndTime = nEnd,
                    Subject = nStart.ToString("h:mm tt") + " (" + newHistory.Distance + ")",
                    Color = color,
                    ClassId = newHistory.Id.ToString(),
                };
                // ClassId holds the drive Id as text, the same form of Id that the "LoadMapFromId"
                // handler parses.
                CalendarInlineEvents.Add(newEvent);
            }
        });

        #region Commands
        /// <summary>
        /// Switches between two layouts keyed off IsIconPositionListVisible. One shows the drive
        /// list with the schedule icon; the other shows the calendar with the list icon.
        /// </summary>
        public Command ToggleCalListCommand => new Command(() =>
        {
            if (IsIconPositionListVisible)
            {
                this.IsIconPositionListVisible = false;
                this.IsIconScheduleVisible = true;
                this.IsCalendarHistoryVisible = false;
                this.IsDriveHistoryVisible = true;
            }
            else
            {
                this.IsIconPositionListVisible = true;
                this.IsIconScheduleVisible = false;
                this.IsCalendarHistoryVisible = true;
                this.IsDriveHistoryVisible = false;
            }


        });

        /// <summary>
        /// Puts the screen back into the calendar, not-recording layout on the main thread.
        /// SelectedHistoryOption and App.SelectedDrive are left unchanged.
        /// </summary>
        public Command CloseMapCommand => new Command(() =>
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                this.IsDriveHistoryVisible = false;
                this.IsDriveHistoryMapVisible = false;
                this.IsCalendarHistoryVisible = true;
                this.IsIconPositionListVisible = true;
                this.IsIconScheduleVisible = false;
                this.IsNotRecording = true;
                this.IsRecording = false;
                this.IsShowingMap = false;
                this.DriveMessage = "Start Drive?";

            });
        });

        /// <summary>
        /// Only awaits a one-millisecond delay.
        /// </summary>
        public Command OnDisappearing => new Command(async () =>
        {
            await Task.Delay(1);
        });

        /// <summary>
        /// Runs only when the parameter is a DriveHistory; any other value is ignored.
        /// </summary>
        public Command ViewDriveCommand => new Command((object obj) =>
        {
            if (typeof(DriveHistory).IsInstanceOfType(obj))
            {
                // The setter opens the map for this drive and sends "LoadMap" before the flag and
                // banner below are set.
                SelectedHistoryOption = obj as DriveHistory;

                this.IsShowingMap = true;
                DriveMessage = "Drive History";

            }
        });

        /// <summary>
        /// Queries the rep's status, then takes one of three paths. With a customer, it starts
        /// recording. When the status is HB_OnOpportunity, it dispatches the position list.
        /// Otherwise, it shows a short warning toast.
        /// </summary>
        public Command StartDriveCommand => new Command(async () =>
        {
            var location = App.SessionGetActiveLocation(false);
            var session = App.Session;
            CurrentRepStatusDto = await this._dataService.RepStatus(session.PersonId, App.Session.CurrentListId, 0, location.TimeOffset);
            if (CurrentRepStatusDto.IsWithCustomer)
            {
                // Recording is started through the "Start" message; this class only switches its
                // own layout to the recording state.
                MessagingCenter.Send(new DriveMessage { StartOrStop = "Start" }, "DriveMessage");

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.IsDriveHistoryVisible = false;
                    this.IsDriveHistoryMapVisible = false;
                    this.IsCalendarHistoryVisible = false;
                    this.IsNotRecording = false;
                    this.IsRecording = true;
                    this.IsShowingMap = false;
                    this.IsIconScheduleVisible = false;
                    this.IsIconPositionListVisible = false;
                    DriveMessage = "Driving...";
                });
            }
            else if (CurrentRepStatusDto.StatusId == Defaults.Status.HB_OnOpportunity)
            {
                // A RepListView is built from the person id and passed to MoveService with the
                // "Opportunity" label.
                var newRepList = new RepListView { Id = session.PersonId };
                await MoveService.DispatchPositionList(this._dataService, newRepList, "Opportunity");
            }
            else
            {
                App.Toast("You must be with a customer to start drive", AppConstants.TypeOfToast.Warning, "top", 3);
            }
        });

        /// <summary>
        /// Asks for confirmation first. On OKAY it resets the layout and navigates to the home
        /// route. No "Stop" message is sent on this path.
        /// </summary>
        public Command CancelDriveCommand => new Command(async () =>
        {
            bool answer = await Xamarin.Forms.Shell.Current.DisplayAlert(
            "Confirm", "Are you sure you want to CANCEL this drive, all recorded data will be lost!"
            , "OKAY", "CANCEL");
            if (answer)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    CloseMapCommand.Execute(null);
                    await Shell.Current.GoToAsync("///home");
                });
            }
        });

        /// <summary>
        /// Resets the layout and then sends "Stop" on the main thread. CloseMapCommand queues its
        /// own main-thread work, so the flag changes may land after the message is sent.
        /// </summary>
        public Command EndDriveCommand => new Command(() => 
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                CloseMapCommand.Execute(null);
                MessagingCenter.Send(new DriveMessage { StartOrStop = "Stop" }, "DriveMessage");
            });
            
        });
        #endregion Comamnds
    }
}
