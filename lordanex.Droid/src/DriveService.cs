using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Locations;
using Android.Runtime;
using Android.Util;
using Xamarin.Forms;
using lordanex.Models;
using System.Net.NetworkInformation;
using lordanex.Droid;
using Exception = System.Exception;
using String = System.String;

namespace lordanex.Droid
{
    /// <summary>
    /// Records a drive from location updates. Updates start as soon as the service is constructed
    /// and end on a "Stop" DriveMessage.
    /// </summary>
    [Service]
    public class DriveService : Service, ILocationListener
    {
        private IBinder binder;


        private Android.Locations.Location _currentLocation;
        private string _locationProvider;
        readonly string logTag = "LocationService";


        protected LocationManager locMgr;
        public LocationManager LocMgr { get { return locMgr; } }

        private double _lastLat = 0.0;
        public double LastLat
        {
            get { return _lastLat; }
            set
            {
                if (_lastLat != value)
                {
                    _lastLat = value;
                }
            }
        }

        private double _lastLon = 0.0;
        public double LastLon
        {
            get { return _lastLon; }
            set
            {
                if (_lastLon != value)
                {
                    _lastLon = value;
                }
            }
        }

        private double _distanceTotal = 0.0;
        public double DistanceTotal
        {
            get { return _distanceTotal; }
            set
            {
                if (_distanceTotal != value)
                {
                    _distanceTotal = value;
                }
            }
        }

        private int _secondsTotal = 0;
        public int SecondsTotal
        {
            get { return _secondsTotal; }
            set
            {
                if (_secondsTotal != value)
                {
                    _secondsTotal = value;
                }
            }
        }

        private double _lastDistance = 0.0;
        public double LastDistance
        {
            get { return _lastDistance; }
            set
            {
                if (_lastDistance != value)
                {
                    _lastDistance = value;
                }
            }
        }

        private double _speedMax = 0.00;
        public double SpeedMax
        {
            get { return _speedMax; }
            set
            {
                if (_speedMax != value)
                {
                    _speedMax = value;
                }
            }
        }

        private double _speedCurrent = 0.00;
        public double SpeedCurrent
        {
            get { return _speedCurrent; }
            set
            {
                if (_speedCurrent != value)
                {
                    _speedCurrent = value;
                }
            }
        }

        private int _geoId = 0;
        public int GeoId
        {
            get { return _geoId; }
            set
            {
                if (_geoId != value)
                {
                    _geoId = value;
                }
            }
        }

        string _status = "Starting";
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                }
            }
        }

        double _minDist = 0.001;
        public double MinDist
        {
            get { return _minDist; }
            set
            {
                if (_minDist != value)
                {
                    _minDist = value;
                }
            }
        }
        private bool _isMonitoringDrive = false;
        public bool IsMonitoringDrive
        {
            get { return _isMonitoringDrive; }
            set
            {
                if (_isMonitoringDrive != value)
                {
                    _isMonitoringDrive = value;
                }
            }
        }

        GeoHistory _currentLocationGeoHistory = null;
        public GeoHistory CurrentLocationGeoHistory
        {
            get { return _currentLocationGeoHistory; }
            set
            {
                if (_currentLocationGeoHistory != value)
                {
                    _currentLocationGeoHistory = value;
                }
            }
        }

        public Location CurrentLocation { get; set; }

        public Session CurrentSession { get; set; }

        private int _driveSeconds = 0;
        public int DriveSeconds
        {
            get { return _driveSeconds; }
            set
            {
                if (_driveSeconds != value)
                {
                    _driveSeconds = value;
                }
            }
        }

        private DateTime? _driveStarted = null;
        public DateTime? DriveStarted
        {
            get { return _driveStarted; }
            set
            {
                if (_driveStarted != value)
                {
                    _driveStarted = value;
                }
            }
        }

        private DateTime? _driveEnded = null;
        public DateTime? DriveEnded
        {
            get { return _driveEnded; }
            set
            {
                if (_driveEnded != value)
                {
                    _driveEnded = value;
                }
            }
        }

        /// <summary>
        /// Tick interval for StartDriveClock, so DriveSeconds counts ticks rather than measured
        /// elapsed time.
        /// </summary>
        readonly TimeSpan _timespan = new TimeSpan(0, 0, 1); // fire every second
        CancellationTokenSource _cancellation = new CancellationTokenSource();
        Context _context = Android.App.Application.Context;

        public DriveService()
        {           
            // Replaces App.CurrentDriveList, so each new service starts with an empty point list.
            CurrentLocation = App.SessionGetActiveLocation();
            CurrentSession = App.Session;
            App.CurrentDriveList = new List<GeoHistory>();
            StartLocationUpdates();

            MessagingCenter.Subscribe<DriveMessage>(this, "DriveMessage", (message) =>
            {
                if (message.StartOrStop == "Stop")
                {
                    StopLocationUpdates();
                }
            });
        }

        public void StartLocationUpdates()
        {
            DriveStarted = DateTime.Now;
            Log.Debug(logTag, "StartLocationUpdates");
            InitializeLocationManager();
        }

        void InitializeLocationManager()
        {
            locMgr = _context.GetSystemService(Context.LocationService) as LocationManager;
            Criteria criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            try
            {
                // With enabledOnly set to true, only providers that are currently enabled are
                // considered.
                _locationProvider = locMgr.GetBestProvider(criteriaForLocationService, true);
                if (locMgr.IsProviderEnabled(_locationProvider))
                {
                    // Asks for updates no more than every 2000 ms and only after at least 1 m of
                    // movement.
                    locMgr.RequestLocationUpdates(_locationProvider, 2000, 1, this);
                }
            }
            catch (Exception ex)
            {
                // No enabled provider (null) ends here: the drive cannot be recorded, so the user
                // is told.
                App.Toast("Unable to record the drive: " + ex.Message, AppConstants.TypeOfToast.Error, "top", 6);
            }
        }

        /// <summary>
        /// Ends the drive. The summary page is shown only when more than two points were recorded.
        /// Otherwise the drive times are cleared and navigation returns to home.
        /// </summary>
        public void StopLocationUpdates()
        {
            // Swaps in a fresh token source and cancels the old one. The drive clock captured the
            // old one, so its timer stops on its next tick.
            Interlocked.Exchange(ref _cancellation, new CancellationTokenSource()).Cancel();
            // The ended drive stops listening, so a later drive's service records alone.
            locMgr?.RemoveUpdates(this);
            MessagingCenter.Unsubscribe<DriveMessage>(this, "DriveMessage");
            App.Toast("Drive stoping", AppConstants.TypeOfToast.Success, "top", 3);
            // MonitorDrive's timer returns this flag, so it stops after its next tick.
            IsMonitoringDrive = false;
            if (CurrentLocationGeoHistory != null)
            {
                CurrentLocationGeoHistory.Status = "Stopped";
            }

            if (App.CurrentDriveList != null)
            {
                if (App.CurrentDriveList.Count > 2)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Stamped when the UI-thread callback runs, not when StopLocationUpdates
                        // is called.
                        DriveEnded = DateTime.Now;
                        // The summary takes the last recorded message, whose TotalDistance and
                        // TotalSeconds were copied when it was built. Resetting DistanceTotal
                        // below therefore does not change it.
                        var driveComplete = new DriveStartStopDto
                        {
                            LocationGeo = CurrentLocationGeoHistory,
                            DriveEnded = DriveEnded,
                            DriveStarted = DriveStarted,
                        };
                        App.TempData = driveComplete;
                        await Shell.Current.GoToAsync($"drivecomplete");
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        DriveEnded = null;
                        DriveStarted = null;
                        await Shell.Current.GoToAsync($"..");
                        await Shell.Current.GoToAsync($"///home");
                    });
                }
            }

            DistanceTotal = 0.0;
            SecondsTotal = 0;
            _cancellation.Cancel();
            Log.Debug(logTag, "StopLocationUpdates");
        }

        /// <summary>
        /// Once a second, sets Status to "Driving" when the last segment exceeds MinDist (0.001 km,
        /// i.e. 1 m). Nothing here sets it back. CurrentLocationGeoHistory must already be set,
        /// which holds when the first point is recorded before this is called.
        /// </summary>
        private void MonitorDrive()
        {
            IsMonitoringDrive = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (CurrentLocationGeoHistory.Distance > MinDist)//Check to improve performance and not slow it down
                {
                    Status = "Driving";
                }
                return IsMonitoringDrive;
            });
        }

        public override Android.Content.ComponentName StartService(Android.Content.Intent service)
        {
            Log.Debug(logTag, "StartService");
           return base.StartService(service);
        }

        public override bool StopService(Android.Content.Intent name)
        {
            Log.Debug(logTag, "StopService");
            return base.StopService(name);
        }

        /// <summary>
        /// Every bind creates a new binder that points to this same service instance.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            Log.Debug(logTag, "OnBind");
            binder = new DriveServiceBinder(this);
            return binder;
        }

        public override void OnDestroy()
        {
            locMgr?.RemoveUpdates(this);
            Log.Debug(logTag, "Service has been terminated");
            base.OnDestroy();
        }

        /// <summary>
        /// Builds the running totals from consecutive fixes. Each fix becomes the new last position
        /// whether or not it was recorded.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            _currentLocation = location;

            // LastLat and LastLon start at 0, so the first fix only seeds the last position and
            // records nothing.
            if (LastLat != 0 || LastLon != 0)//means this is not the first location
            {
                var loc1 = new Xamarin.Essentials.Location(LastLat, LastLon);

                var loc2 = new Xamarin.Essentials.Location(_currentLocation.Latitude, _currentLocation.Longitude);

                // The distance is in kilometres. For example, two fixes 25 m apart give 0.025.
                var dist = Xamarin.Essentials.Location.CalculateDistance(loc1, loc2, Xamarin.Essentials.DistanceUnits.Kilometers);


                // A point is recorded only if it moved more than 0.001 km (1 m) and the reported
                // speed is above 0. Android reports speed in metres per second, so SpeedMax is in
                // m/s too.
                if (dist > 0.001 && location.Speed > 0)//Only record if distance is greater and the speed is greater than 0
                {
                    GeoId += 1;
                    DistanceTotal += dist;
                    // Copies the drive clock's tick count, so the seconds total only advances when
                    // a point is recorded.
                    SecondsTotal = DriveSeconds;

                    if (location.Speed > SpeedMax)
                    {
                        SpeedMax = location.Speed;
                    }

                    //Save the last Id in the GeoHistory
                    var notification = new DriveDisplayMessage()
                    {
                        Id = GeoId,
                        LocationId = CurrentLocation.LocationId,
                        PersonId = CurrentSession.PersonId,
                        Latitude = _currentLocation.Latitude,
                        Longitude = _currentLocation.Longitude,
                        Speed = (double)location.Speed,
                        DriveTime = DateTime.Now,
                        Distance = dist,
                        MaxSpeed = SpeedMax,
                        TotalDistance = DistanceTotal,
                        TotalSeconds = SecondsTotal,
                        Status = Status
                    };

                    App.CurrentDriveList.Add(notification); //*** only used for drive complete screen *** Not awaited in api
                    // MonitorDrive and the drive-complete summary both read this message.
                    CurrentLocationGeoHistory = notification;
                    LastDistance = dist;
                    MessagingCenter.Send(notification, "DriveDisplayMessage");

                    //Need this read for a drive complete message
                    if (App.CurrentDriveList.Count == 1)
                    {
                        DistanceTotal = 0.0;
                        SpeedMax = 0.0;
                        // Starts status monitoring and the drive clock once, when the first point
                        // is recorded.
                        MonitorDrive();
                        StartDriveClock();
                    }
                }
            }

            LastLat = _currentLocation.Latitude;
            LastLon = _currentLocation.Longitude;
        }

        //To have a working "Live Drive Timer" on the Drive page we have to access the DriveService as it keeps running when the app is asleep
        private void StartDriveClock()
        {
            // Captures the current source so that StopLocationUpdates, which exchanges it, ends
            // this timer.
            var cts = _cancellation;
            DriveSeconds = 0;
            var start = DateTime.Now;
            Device.StartTimer(_timespan, () =>
            {
                // Returning false removes the Device timer.
                if (cts.IsCancellationRequested)
                {
                    return false;
                }
                DriveSeconds += 1;
                return true;
            });
        }

        public void OnProviderDisabled(string provider)
        {

        }

        public void OnProviderEnabled(string provider)
        {

        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }
    }

    /// <summary>
    /// Gives bound clients direct access to the in-process DriveService instance.
    /// </summary>
    public class DriveServiceBinder : Binder
    {
        protected DriveService service;

        public DriveService Service { get { return service; } }
        public bool IsBound { get; set; }

        public DriveServiceBinder(DriveService service)
        {
            this.service = service;
        }
    }

    public class DriveServiceConnection : Java.Lang.Object, IServiceConnection
    {
        protected DriveServiceBinder binder;
        public DriveServiceBinder Binder
        {
            get { return binder; }
            set { binder = value; }
        }

        /// <summary>
        /// Starts with an empty delegate, so raising the event needs no null check when nobody
        /// subscribes.
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs> ServiceConnected = delegate { };

        public DriveServiceConnection(DriveServiceBinder binder)
        {
            if (binder != null)
            {
                this.binder = binder;
            }
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // Only a binder from this process casts to DriveServiceBinder. Any other binder is
            // ignored and the event is not raised.
            DriveServiceBinder serviceBinder = service as DriveServiceBinder;
            if (serviceBinder != null)
            {
                this.binder = serviceBinder;
                this.binder.IsBound = true;
                Log.Debug("ServiceConnection", "OnServiceConnected Called");
                ServiceConnected(this, new ServiceConnectedEventArgs() { Binder = service });
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            Log.Debug("ServiceConnection", "Service unbound");
        }

        /// <summary>
        /// Marks the held binder as no longer bound before the Java peer is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.binder != null)
            {
                this.binder.IsBound = false;
            }
            base.Dispose(disposing);
        }
    }

    public class ServiceConnectedEventArgs : EventArgs
    {
        public IBinder Binder { get; set; }
    }

}
