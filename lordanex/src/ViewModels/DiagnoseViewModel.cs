/*
 * Runs location, session and network checks for a diagnostics page, appending each step as a
 * timestamped entry to an observable log and showing PASS or FAIL through bindable status text and
 * colour pairs. OnAppearing runs the location and session tests at once, then starts two Device
 * timers for the connection test. Both timers stop once the _shown token they captured is no
 * longer the current one, which happens when OnDisappearing clears it or a later appearance
 * replaces it. ConnectionTestCommand checks connectivity, calls the data repository, then makes
 * three HTTP GETs in turn. Each of those steps overwrites the shared connection status, so the
 * last step to finish decides the final colour.
 */
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class DiagnoseViewModel : BaseViewModel
    {
        /// <summary>
        /// Counts connection test runs for the log headers. It is incremented by each run and not
        /// reset by OnAppearing or OnDisappearing, so the numbering carries on across appearances
        /// of the same view model.
        /// </summary>
        private int _connectionTestCount;
        public int ConnectionTestCount { get => _connectionTestCount; set => SetProperty(ref _connectionTestCount, value); }

        /// <summary>
        /// Drives the visibility of the refresh login control. SessionTestCommand hides it first
        /// and shows it again only for an authenticated session whose token differs from "0000".
        /// </summary>
        private bool _refreshLoginVisible;
        public bool RefreshLoginVisible { get => _refreshLoginVisible; set => SetProperty(ref _refreshLoginVisible, value); }

        private string _locationStatus;
        public string LocationStatus { get => _locationStatus; set => SetProperty(ref _locationStatus, value); }

        /// <summary>
        /// Each colour starts Green while its status text starts null, so until a test runs the
        /// view has a green colour with no text.
        /// </summary>
        private Color _locationStatusColor = Color.Green;
        public Color LocationStatusColor { get => _locationStatusColor; set => SetProperty(ref _locationStatusColor, value); }

        private string _lordanexSessionStatus;
        public string LordanexSessionStatus { get => _lordanexSessionStatus; set => SetProperty(ref _lordanexSessionStatus, value); }

        private Color _lordanexSessionStatusColor = Color.Green;
        public Color LordanexSessionStatusColor { get => _lordanexSessionStatusColor; set => SetProperty(ref _lordanexSessionStatusColor, value); }

        private string _lordanexPingStatus;
        public string LordanexPingStatus { get => _lordanexPingStatus; set => SetProperty(ref _lordanexPingStatus, value); }

        private Color _lordanexPingStatusColor = Color.Green;
        public Color LordanexPingStatusColor { get => _lordanexPingStatusColor; set => SetProperty(ref _lordanexPingStatusColor, value); }

        private string _connectionTestStatus;
        public string ConnectionTestStatus { get => _connectionTestStatus; set => SetProperty(ref _connectionTestStatus, value); }

        private Color _ConnectionTestColor = Color.Green;
        public Color ConnectionTestColor { get => _ConnectionTestColor; set => SetProperty(ref _ConnectionTestColor, value); }

        /// <summary>
        /// Entries are only appended, never cleared, so the log keeps growing across appearances
        /// and every 10 seconds while the page is shown.
        /// </summary>
        public ObservableRangeCollection<DiagnoseLogDto> DiagnoseLogCollection { get; set; }

        public double PageWidthRequest => ScreenWidth;

        /// <summary>
        /// The getter builds a new Command on each read; ".." asks Shell to go back one level, and
        /// the call is posted to the main thread.
        /// </summary>
        public Command BackCommand => new Command(obj =>
        {
            Device.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync(".."));
        });

        /// <summary>
        /// Set on each appearance and cleared when the page goes: the timers of that appearance
        /// run only while it is the one set.
        /// </summary>
        private object _shown;

        /// <summary>
        /// Clearing the token makes both timers from the last appearance see a mismatch on their
        /// next tick: the repeating one returns false and stops, and the one-shot one skips its
        /// run.
        /// </summary>
        public void OnDisappearing()
        {
            _shown = null;
        }

        /// <summary>
        /// Only creates the log collection here; no test runs until the OnAppearing command
        /// executes.
        /// </summary>
        public DiagnoseViewModel()
        {
            App.AddPageLoadLog("DiagnoseView Page Loaded");
            DiagnoseLogCollection = new ObservableRangeCollection<DiagnoseLogDto>();
        }

        /// <summary>
        /// Each read of this property returns a new Command, so the view must execute it on every
        /// appearance for the token and timers to be set up again.
        /// </summary>
        public Command OnAppearing
        {
            get => new Command(() =>
            {
                // The overlay covers only the synchronous part of this handler: the location test
                // continues after its first await and the timers are only scheduled, so the
                // overlay is hidden again before those results arrive.
                App.ShowHideBusy(true, "Loading...");
                // A fresh object is stored in the field and in a local that both timer callbacks
                // capture. They compare by reference, so if the page appears twice, the timers
                // from the first appearance see a different object and stop.
                var shown = _shown = new object();
                LocationTestCommand.Execute(null);
                SessionTestCommand.Execute(null);
                // Fires once 5 seconds after appearance. With the 10-second timer below, the runs
                // are numbered 1 at 5 s, 2 at 10 s, 3 at 20 s, and so on.
                Device.StartTimer(TimeSpan.FromSeconds(5),() =>{
                    if (_shown == shown) ConnectionTestCommand.Execute(null);
                return false; // runs once
                });
                // ConnectionTestCommand runs every 10 seconds until the page goes.
                Device.StartTimer(TimeSpan.FromSeconds(10),() =>{
                    // Returning false ends this Device timer for good; a later appearance starts a
                    // new one.
                    if (_shown != shown) return false;
                    ConnectionTestCommand.Execute(null);
                return true; // runs again
                });
                App.ShowHideBusy(false, "");
            });
        }

        /// <summary>
        /// Reads the last known position from Xamarin.Essentials rather than requesting a new fix,
        /// and sets PASS only when one is returned.
        /// </summary>
        public Command LocationTestCommand
        {
            get => new Command(async () =>
            {
                DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "LOCATION STATUS TEST", LogDateTime = DateTime.Now });
                try
                {
                    Xamarin.Essentials.Location location = await Geolocation.GetLastKnownLocationAsync();

                    // A null location, such as when the device has no cached position, sets no
                    // status and adds no detail line, so LocationStatus keeps its earlier value
                    // (null on the first run).
                    if (location != null)
                    {
                        LocationStatus = "PASS";
                        LocationStatusColor = Color.Green;
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"   Location: Latitude: {location.Latitude}, Longitude: {location.Longitude}", LogDateTime = DateTime.Now });
                    }
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    // Each catch sets FAIL and red and logs its own reason. The general Exception
                    // catch last takes anything the three specific ones do not match.
                    LocationStatus = "FAIL";
                    LocationStatusColor = Color.Red;
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Location: Location not supported on device", LogDateTime = DateTime.Now });
                    // Handle not supported on device exception
                }
                catch (FeatureNotEnabledException fneEx)
                {
                    LocationStatus = "FAIL";
                    LocationStatusColor = Color.Red;
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Location: Location not enabled on device", LogDateTime = DateTime.Now });
                    // Handle not enabled on device exception
                }
                catch (PermissionException pEx)
                {
                    LocationStatus = "FAIL";
                    LocationStatusColor = Color.Red;
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Location: Location permission exception", LogDateTime = DateTime.Now });
                    // Handle permission exception
                }
                catch (Exception)
                {
                    LocationStatus = "FAIL";
                    LocationStatusColor = Color.Red;
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Location: Unable to get location", LogDateTime = DateTime.Now });
                    // Unable to get location
                }
            });
        }

        /// <summary>
        /// Reads only the in-memory App.Session; it makes no network call, so it completes
        /// synchronously.
        /// </summary>
        public Command SessionTestCommand
        {
            get => new Command(() =>
            {
                DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "SESSION TEST", LogDateTime = DateTime.Now });
                RefreshLoginVisible = false;
                // Any non-null session is reported as PASS, even one that lacks a user name or
                // token and is logged as not authenticated below.
                if (App.Session != null)
                {
                    LordanexSessionStatus = "PASS";
                    LordanexSessionStatusColor = Color.Green;
                    if (App.Session.UserName != null && App.Session.PasswordToken != null)
                    {
                        // Only a token other than "0000" makes the refresh login control visible;
                        // the detail lines below are logged either way.
                        if (App.Session.PasswordToken != "0000")
                        {
                            RefreshLoginVisible = true;
                        }
                        // These calls assume Locations and the active location's Lists can be
                        // enumerated. An exception here is not caught inside this command, and the
                        // entries below it would not be logged.
                        var locations = App.Session.Locations.Count();
                        var location = App.SessionGetActiveLocation();
                        var lists = location.Lists.Count();
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   App Version: " + App.AppVer, LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Authenticated - Auth data:pass", LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"   Locations: {locations}" , LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Current Location: " + location.Name , LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"   Current Lists: {lists}" , LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   API Path: " + App.ApiPath, LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"   Time Offset: {App.ServerClientOffset}", LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"   Last Exception Date: {App.LastExceptionDate}", LogDateTime = DateTime.Now});
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "*****************************************", LogDateTime = DateTime.Now});

                    }
                    else
                    {
                        // UserName or PasswordToken is null here, so the session stays PASS and
                        // only this line is added.
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Session: Not Authenticated", LogDateTime = DateTime.Now });
                    }
                }
                else
                {
                    LordanexSessionStatus = "FAIL";
                    LordanexSessionStatusColor = Color.Red;
                    // The entry ends after "Session: " with no further text, and the red FAIL
                    // status is the only sign that no session was found.
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Session: ", LogDateTime = DateTime.Now });
                }
            });
        }

        /// <summary>
        /// Unlike the session test, this requires Cell rather than UserName to be present before it
        /// calls App.RefreshLogin with the cell number and false.
        /// </summary>
        public Command RefreshLoginCommand
        {
            get => new Command(async () =>
            {
                App.ShowHideBusy(true, "Processing...");
                if (App.Session != null)
                {
                    if (App.Session.Cell != null && App.Session.PasswordToken != null)
                    {
                        // A token equal to "0000" falls through without a toast or refresh, so the
                        // only visible effect is the busy overlay showing and hiding.
                        if (App.Session.PasswordToken != "0000")
                        {
                            await App.RefreshLogin(App.Session.Cell, false);
                        }
                    }
                    else
                    {
                        App.Toast("No Mobile Number or Token", AppConstants.TypeOfToast.Error);
                    }
                }
                else
                {
                    App.Toast("No Session", AppConstants.TypeOfToast.Error);
                }
                // This runs after the awaited refresh has finished, so the overlay stays up for
                // the whole refresh unless RefreshLogin throws, which would skip this line.
                App.ShowHideBusy(false, "");
            });
        }

        /// <summary>
        /// Called by both timers. The API check sets the ping status, and each of the three GETs
        /// that completes overwrites ConnectionTestStatus, so after a full run it reflects the
        /// Google request.
        /// </summary>
        public Command ConnectionTestCommand
        {
            get => new Command(async () =>
            {
                var httpClient = new HttpClient();
                // The repository timing below is measured from here, so it also covers the
                // connectivity reads and log entries before the call.
                var startTime = DateTime.Now;
                // Incremented before the header is logged, so the first run logs 1.
                ConnectionTestCount++;
                DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"NETWORK STATUS TEST: {ConnectionTestCount} **********", LogDateTime = DateTime.Now});
                var networkAccess = Connectivity.NetworkAccess;
                var profiles = Connectivity.ConnectionProfiles;
                var profilesString = "";
                // Each profile is prefixed with a space; WiFi and Cellular give " WiFi Cellular",
                // and no profiles give an empty string.
                foreach(var profile in profiles){
                  profilesString += " " + profile.ToString();
                }
                // The ping status is FAIL until the API below answers with its 7 entries.
                LordanexPingStatus = "FAIL";
                LordanexPingStatusColor = Color.Red;
                DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = $"   Network: {profilesString} {networkAccess}" , LogDateTime = DateTime.Now});
                DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "CONNECTION TESTS" , LogDateTime = DateTime.Now});

                // Without full internet access the ping status stays FAIL from above and none of
                // the requests below are tried.
                if (networkAccess != NetworkAccess.Internet)
                {
                    ConnectionTestStatus = "FAIL";
                    ConnectionTestColor = Color.Red;
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Connection: None " + profilesString, LogDateTime = DateTime.Now});
                }
                else
                {
                    ConnectionTestStatus = "PASS";
                    ConnectionTestColor = Color.Green;
                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Connection: " + profilesString, LogDateTime = DateTime.Now});

                    string txt = "";
                    try
                    {
                        var api = new DataRepository();
                        // try call the api
                        var res = await api.LocationHours(1);
                        // Measured after the awaited repository call returns, in milliseconds, as
                        // a double.
                        var timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                        if (res != null)
                        {
                            // A non-null result passes and is logged only when it holds exactly
                            // 7 entries. Any other count adds no API line.
                            if (res.Count == 7)
                            {
                                LordanexPingStatus = "PASS";
                                LordanexPingStatusColor = Color.Green;
                                txt = $": {timeTaken}ms";
                                DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex API: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                            }
                        }
                        else
                        {
                            // A null result is logged as No Data with its timing and leaves the
                            // ping status at FAIL.
                            txt = $"No Data: {timeTaken}ms";
                            DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex API: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                        }

                        // Each request resets the start time so that its timing covers only that
                        // request.
                        startTime = DateTime.Now;
                        // Each probe uses a new HttpClient, so the three requests share no client
                        // instance.
                        httpClient = new HttpClient();
                        try
                        {
                            using (var response = await httpClient.GetAsync("https://cloud.service.example/Icons/UserStatus.png"))
                            {
                                // EnsureSuccessStatusCode throws HttpRequestException for a
                                // non-success status, which the matching catch logs with the
                                // exception message and timing.
                                response.EnsureSuccessStatusCode();
                                // Reading the body here means the recorded time covers the
                                // download of the content, not just the response headers.
                                await response.Content.ReadAsStringAsync();

                                if (response.IsSuccessStatusCode)
                                {
                                    ConnectionTestStatus = "PASS";
                                    ConnectionTestColor = Color.Green;
                                    timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                                    txt = $": {timeTaken}ms";
                                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex Cloud: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                                }
                                else
                                {
                                    ConnectionTestStatus = "FAIL";
                                    ConnectionTestColor = Color.Red;
                                    timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                                    txt = $": {timeTaken}ms";
                                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex Cloud: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                                }
                            }
                        }
                        catch (HttpRequestException ex)
                        {
                            // Only HttpRequestException is caught per request, so the next request
                            // is still tried after this failure.
                            ConnectionTestStatus = "FAIL";
                            ConnectionTestColor = Color.Red;
                            timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                            txt = $": {timeTaken}ms";
                            DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex Cloud: " + ex.Message + " " + txt, LogDateTime = DateTime.Now});
                        }

                        startTime = DateTime.Now;
                        httpClient = new HttpClient();
                        try
                        {
                            using (var response = await httpClient.GetAsync("https://cdn.service.example/icons/CircledPlus-LargeBlue.png"))
                            {
                                response.EnsureSuccessStatusCode();
                                await response.Content.ReadAsStringAsync();

                                if (response.IsSuccessStatusCode)
                                {
                                    ConnectionTestStatus = "PASS";
                                    ConnectionTestColor = Color.Green;
                                    timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                                    txt = $": {timeTaken}ms";
                                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex CDN: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                                }
                                else
                                {
                                    ConnectionTestStatus = "FAIL";
                                    ConnectionTestColor = Color.Red;
                                    timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                                    txt = $": {timeTaken}ms";
                                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex CDN: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                                }
                            }
                        }
                        catch (HttpRequestException ex)
                        {
                            ConnectionTestStatus = "FAIL";
                            ConnectionTestColor = Color.Red;
                            timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                            txt = $": {timeTaken}ms";
                            DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Lordanex CDN: " + ex.Message + " " + txt, LogDateTime = DateTime.Now});
                        }

                        // The last request, so unless the outer catch is hit, its outcome is the
                        // ConnectionTestStatus that remains after this run.
                        startTime = DateTime.Now;
                        httpClient = new HttpClient();
                        try
                        {
                            using (var response = await httpClient.GetAsync("https://www.google.com/"))
                            {
                                response.EnsureSuccessStatusCode();
                                await response.Content.ReadAsStringAsync();

                                if (response.IsSuccessStatusCode)
                                {
                                    ConnectionTestStatus = "PASS";
                                    ConnectionTestColor = Color.Green;
                                    timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                                    txt = $": {timeTaken}ms";
                                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Google: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                                }
                                else
                                {
                                    ConnectionTestStatus = "FAIL";
                                    ConnectionTestColor = Color.Red;
                                    timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                                    txt = $": {timeTaken}ms";
                                    DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Google: " + profilesString + " " + txt, LogDateTime = DateTime.Now});
                                }
                            }
                        }
                        catch (HttpRequestException ex)
                        {
                            ConnectionTestStatus = "FAIL";
                            ConnectionTestColor = Color.Red;
                            timeTaken = (DateTime.Now - startTime).TotalMilliseconds;
                            txt = $": {timeTaken}ms";
                            DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Google: " + ex.Message + " " + txt, LogDateTime = DateTime.Now});
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches anything the per-request catches do not, such as an exception
                        // from the repository call or a TaskCanceledException when an HttpClient
                        // request times out. Any request not yet made in this run is skipped, and
                        // the ping status stays FAIL if the repository call threw.
                        ConnectionTestStatus = "FAIL";
                        ConnectionTestColor = Color.Red;
                        DiagnoseLogCollection.Add(new DiagnoseLogDto() { LogEntry = "   Exception: " + ex.Message, LogDateTime = DateTime.Now});
                    }
                }
            });
        }
    }
}
