/*
 * Backs the support page. The constructor reads App.Session and the active location and list, then
 * copies them into bindable properties, role-name strings and a support-site address that carries
 * the user's name, location, e-mail and cell as query values. Commands move to other Shell routes,
 * dial or open a prefilled support e-mail on the device (a simulator gets a toast instead), or
 * pass the request to the app's log upload. SendEmail posts one message per recipient through the
 * data service and falls back to the device mail composer when a send reports failure.
 * GenerateHtmlLog builds an HTML report from the same session data plus device, connection,
 * position and in-memory log details.
 */
using System;
using System.Collections.Generic;
using lordanex.Models;
using System.Windows.Input;
using lordanex.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;

namespace lordanex.ViewModels
{
    /// <summary>
    /// Properties backed by a private field are written through SetProperty from the base view
    /// model, while the plain auto-properties further down are assigned directly.
    /// </summary>
    public class SupportViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor creates this as a DataRepository, and SendEmail uses it to post support
        /// messages, so a call made before construction finishes would find it null.
        /// </summary>
        private IDataService _dataService;

        #region Public Properties

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }

        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        /// <summary>
        /// Half of ScreenWidth, set once in the constructor; for example, a width of 390 gives 195,
        /// which a view can use for two side-by-side columns.
        /// </summary>
        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set => SetProperty(ref _pageHalfWidth, value);
        }

        //SupportUrl
        public string SupportUrl
        {
            // Starts as one of two role-specific base addresses; when a session exists, the
            // constructor appends the n, d, e and c query values to it.
            get => _supportUrl;
            set => SetProperty(ref _supportUrl, value);
        }

        public UserDetail CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        public bool IsSmsVisible
        {
            get => _isSmsVisible;
            set => SetProperty(ref _isSmsVisible, value);
        }

        public string MobileNumber
        {
            get => _mobileNumber;
            set => SetProperty(ref _mobileNumber, value);
        }

        public bool IsCellNotify

        {
            get => _isCellNotify;
            set => SetProperty(ref _isCellNotify, value);
        }

        public bool IsEmailEnabled
        {
            get => _isEmailEnabled;
            set => SetProperty(ref _isEmailEnabled, value);
        }

        public bool IsEmailNotify

        {
            get => _isEmailNotify;
            set => SetProperty(ref _isEmailNotify, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// Copied from the app-wide App.IsPositionTimeShown flag rather than from the session,
        /// unlike the countdown flag, and echoed as is in the HTML log.
        /// </summary>
        public bool IsPositionTimeShown
        {
            get => _isPositionTimeShown;
            set => SetProperty(ref _isPositionTimeShown, value);
        }

        public bool IsPositionCountdownShown
        {
            get => _isPositionCountdownShown;
            set => SetProperty(ref _isPositionCountdownShown, value);
        }

        public string CurrentLocationName

        {
            get => _currentLocationName;
            set => SetProperty(ref _currentLocationName, value);
        }

        public string CurrentListName

        {
            get => _currentListName;
            set => SetProperty(ref _currentListName, value);
        }

        public string AppVer
        {
            get => _appVer;
            set => SetProperty(ref _appVer, value);
        }

        /// <summary>
        /// Shows the field's initial "Never" when there is no session; otherwise the constructor
        /// replaces it with the session's default sync date string, whatever that holds.
        /// </summary>
        public string LastSyncDate
        {
            get => _lastSyncDate;
            set => SetProperty(ref _lastSyncDate, value);
        }

        /// <summary>
        /// Plain auto-property set only in the constructor; unlike the field-backed properties
        /// above, writes to it do not go through SetProperty.
        /// </summary>
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Each read of the getter builds a new Command; the async void handler awaits Shell
        /// navigation to the androidlinkpage route, so the caller gets no task to observe.
        /// </summary>
        public ICommand AndroidCommand
        {
            get => new Xamarin.Forms.Command(CommandAndroid);
        }

        private async void CommandAndroid()
        {
            await Shell.Current.GoToAsync("androidlinkpage");
        }

        public ICommand AppleCommand
        {
            get => new Xamarin.Forms.Command(CommandApple);
        }

        private async void CommandApple()
        {
            await Shell.Current.GoToAsync("applelinkpage");
        }

        public Command WelcomeScreenCommand
        {
            get => new Command(async () =>
            {
                await Shell.Current.GoToAsync("welcomepage");
            }
            );
        }

        /// <summary>
        /// A phone call is only attempted on a physical device, as reported by
        /// DeviceInfo.DeviceType; an emulator or simulator gets a ten-second error toast at the
        /// bottom instead.
        /// </summary>
        public Command CallSupportCommand
        {
            get => new Command(() =>
            {
                if (DeviceInfo.DeviceType == DeviceType.Physical)
                {
                    // The launch is queued on the main thread, so the command returns before the
                    // dialer opens.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Launcher.OpenAsync("tel:18005550100");
                    });
                }
                else
                {
                    App.Toast("This will not work on simulator", AppConstants.TypeOfToast.Error, "bottom", 10);
                }

            }
            );
        }

        /// <summary>
        /// Like CallSupportCommand, this only acts on a physical device; the message opens in the
        /// device mail composer, so the user can edit it before it is sent.
        /// </summary>
        public Command EmailSupportCommand
        {
            get => new Command(async () =>
            {
                if (DeviceInfo.DeviceType == DeviceType.Physical)
                {

                    var recipients = new List<string>();

                    // The recipient depends on an exact string match with the QA API path: a match
                    // goes to the dev mailbox, and any other path goes to the production mailbox,
                    // even one that differs only by a trailing slash.
                    if (App.ApiPath == "https://qa-api.example/api/v1/")
                    {
                        recipients.Add("devsupport@support.example"); // dev
                    }
                    else
                    {
                        recipients.Add("mobilesupport@support.example");  // prod
                    }

                    // Subject and body are fixed text, and no log or profile data is attached
                    // here; the HTML report comes only from GenerateHtmlLog.
                    await SendSupportEmail("Lordanex Support (", @"Please tell us what you need help with.. ", recipients);
                }
                else
                {
                    App.Toast("This will not work on simulator", AppConstants.TypeOfToast.Error, "bottom", 10);
                }


            }
            );
        }

        /// <summary>
        /// Writes a marker entry to the app log before calling App.SendSupportLog, so the marker is
        /// already in the log when that call runs.
        /// </summary>
        void CommandSendSupportLog()
        {
            App.AddLog("*** Command Send Support Log");
            App.SendSupportLog();
        }

        public Command SendSupportLogCommand
        {
            get => new Command( () =>
            {
                CommandSendSupportLog();
            }
            );
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// "Never" is what the page shows for the last sync when no session is present to overwrite
        /// it.
        /// </summary>
        private string _lastSyncDate = "Never";

        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private double _pageHalfWidth;
        private string _supportUrl;
        private UserDetail _currentUser;
        private bool _isSmsVisible;
        private string _mobileNumber;
        private bool _isCellNotify;
        private bool _isEmailEnabled;
        private bool _isEmailNotify;
        private string _email;
        private bool _isPositionTimeShown;
        private bool _isPositionCountdownShown;
        private string _currentLocationName;
        private string _currentListName;
        private string _appVer;

        #endregion

        /// <summary>
        /// Everything between the two ShowHideBusy calls runs synchronously on the thread that
        /// constructs the view model, so the busy indicator covers only this setup.
        /// </summary>
        public SupportViewModel()
        {
            App.AddPageLoadLog("SupportView Page Loaded");

            App.ShowHideBusy(true, "Loading...");

            // The FloorOnly role gets the rep address, and every other role gets the manager
            // address; with no session, RoleId is null, the comparison is false, and the manager
            // address is used.
            SupportUrl = App.Session?.RoleId == (int)AppConstants.UserRoles.FloorOnly
                ? "https://support.example/rep/?autologin_code=REP_AUTOLOGIN_CODE"
                : "https://support.example/manager/?autologin_code=MANAGER_AUTOLOGIN_CODE";

            // Screen sizes come from the base view model and are read once here; for example,
            // ScreenWidth 400 and ScreenHeight 800 give PageWidthRequest 400, PageHalfWidth 200
            // and PageHeightRequest 800.
            PageHalfWidth = ScreenWidth / 2;
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            // AppVer is the app's own value from App.AppVer; the HTML log reports
            // VersionTracking's version and build instead.
            AppVer = App.AppVer;

            var session = App.Session;

            // With no session, the remaining properties keep their defaults and SupportUrl stays
            // the bare base address with no user values.
            if (session != null)
            {
                CurrentUser = session.UserDetails;

                IsPositionCountdownShown = session.DefaultIsPositionCountdownShown;
                IsPositionTimeShown = App.IsPositionTimeShown;
                LastSyncDate = session.DefaultLastSyncDate;

                MobileNumber = session.Cell;

                // UserName and the role and geo properties below are plain auto-properties, so
                // they are set before the page binds rather than announced later.
                UserName = session.UserName;

                // A session requires an active location and list here, because both results are
                // dereferenced directly for their names and role ids.
                var activeLocation = App.SessionGetActiveLocation(false);
                var activeList = App.SessionGetActiveList();

                CurrentLocationName = activeLocation.Name;
                CurrentListName = activeList.ListName;

                // Each role id on the location becomes display text through GetRoleName; an id
                // outside 0 to 9 shows as "unknown".
                MobileAddRole = GetRoleName(activeLocation.MobileAddRoleId);
                MobileRemoveRole = GetRoleName(activeLocation.MobileRemoveRoleId);
                MobileOppRole = GetRoleName(activeLocation.MobileOppRoleId);
                MobileContactRole = GetRoleName(activeLocation.MobileContactRoleId);
                MobileRemoveOtherRole = GetRoleName(activeLocation.MobileRemoveOtherRoleId);
                MobileCommentRole = GetRoleName(activeLocation.MobileCommentRoleId);
                MobileReturnRole = GetRoleName(activeLocation.MobileReturnRoleId);

                // These copies feed the page; GenerateHtmlLog reads IsGeoActive and GeoRange from
                // the location itself rather than from these properties.
                IsLocationGeoActive = activeLocation.IsGeoActive;
                LocationGeoRange = activeLocation.GeoRange;



                // Values are URL-encoded, so a name or e-mail with '&', '#' or spaces reaches the
                // support site whole.
                SupportUrl = SupportUrl + "&n=" + WebUtility.UrlEncode(session.FriendlyName) + "&d=" + WebUtility.UrlEncode(activeLocation.Name) + "&e=" + WebUtility.UrlEncode(session.Email) + "&c=" + WebUtility.UrlEncode(session.Cell);
            }

            // The data service is created after the session block, so nothing above may use it.
            _dataService = new DataRepository();

            if (App.Session?.RoleId == 1 || App.Session?.RoleId == 2)
            {
                IsAdmin = true;
            }
            else
            {
                IsAdmin = true; // changed to true for all users to send logs as of 28/3/22
            }

            App.ShowHideBusy(false, "");
        }


        #region Properties Send
        /// <summary>
        /// Plain auto-properties with no change notification; of this group, the constructor
        /// assigns UserName, the Mobile*Role strings and the two location geo values.
        /// </summary>
        public int DefaultLocationId { get; set; }
        public int DefaultListId { get; set; }

        public int PersonId { get; set; }
        public string FriendlyName { get; set; }

        public string PasswordToken { get; set; }
        public string Password { get; set; }
        public string MessageSignature { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string UserName { get; set; }
        public string Cell { get; set; }
        public string AlertOnPositions { get; set; }

        // notifications
        public bool IsActiveSms { get; set; }
        public bool IsActiveEmail { get; set; }
        public bool IsActivePush { get; set; }

        // not used
        public bool IsRepBrowserAccess { get; set; }
        public string Features { get; set; }

        public int AvatarIndex { get; set; }

        public double SyncWindowHeight { get; set; }
        public bool IsManagerTurnOff { get; set; }
        public string AssignedDesktopView { get; set; }

        public string MobileId { get; set; }
        public string MobileModel { get; set; }
        public string MobilePlatform { get; set; }
        public string MobileVersion { get; set; }
        public string MobileBuildVer { get; set; }
        public int MobileAppVer { get; set; }
        public DateTime MobileLastLogin { get; set; }

        // not used
        public object LordanexComment { get; set; }
        public byte[] RowVer { get; set; }
        public int ApplePhone { get; set; }
        public int DroidPhone { get; set; }

        /// <summary>
        /// Holds GetRoleName's display text for the active location's role id, not the numeric id,
        /// so code that needs the id must read the location.
        /// </summary>
        public string MobileAddRole
        {
            get;
            set;
        }

        public string MobileRemoveRole
        {
            get;
            set;
        }

        public string MobileOppRole
        {
            get;
            set;
        }

        public string MobileContactRole
        {
            get;
            set;
        }

        public string MobileRemoveOtherRole
        {
            get;
            set;
        }

        public string MobileCommentRole
        {
            get;
            set;
        }

        public string MobileReturnRole
        {
            get;
            set;
        }

        public bool IsLocationGeoActive
        {
            get;
            set;
        }

        public int LocationGeoRange
        {
            get;
            set;
        }


        #endregion


        /// <summary>
        /// Opens the device mail composer prefilled with the subject, body and recipients. A
        /// FeatureNotSupportedException becomes a warning toast at the top, and any other exception
        /// becomes an error toast at the bottom, so composer errors stay inside this method.
        /// </summary>
        public async Task SendSupportEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                };
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device 
                App.Toast("Email is not supported on this device", AppConstants.TypeOfToast.Warning, "top", 10);
            }
            catch (Exception ex)
            {
                // Some other exception occurred
                App.Toast("Some other exception occurred contact Lordanex", AppConstants.TypeOfToast.Error, "bottom", 10);
            }
        }

        /// <summary>
        /// Posts one SupportMailDto per recipient through the data service, in list order, and
        /// shows a toast for each result. When a send returns false on a physical device, it opens
        /// the mail composer addressed to the whole recipients list; on a simulator it shows a
        /// toast instead. An empty list sends nothing and shows nothing.
        /// </summary>
        public async Task SendEmail(string subject, string msg, List<string> recipients)
        {
            // An exception from MobileSupportMessage is caught outside the loop, so it ends the
            // loop and the remaining recipients are not tried.
            try
            {
                

                foreach (string recipient in recipients)
                {
                    var support = new SupportMailDto()
                    {
                        Subject = subject,
                        Message = msg
                    };

                    // The DTO carries only the subject and message, and the recipient is passed
                    // alongside it, so every recipient gets the same content.
                    var sendResult = await _dataService.MobileSupportMessage(support, recipient);

                    if (sendResult)
                    {
                        // Each successful recipient shows its own three-second "Log sent" toast,
                        // so two recipients give two toasts.
                        App.Toast("Log sent", AppConstants.TypeOfToast.Info, "top", 3); 
                    }
                    else
                    {
                        App.Toast("Log send failure, please try to send manually", AppConstants.TypeOfToast.Error, "bottom", 10);

                        if (DeviceInfo.DeviceType == DeviceType.Physical)
                        {
                            // These inner handlers keep a composer failure from leaving the loop,
                            // so the next recipient is still tried.
                            try
                            {
                                var message = new EmailMessage
                                {
                                    Subject = subject,
                                    Body = msg,
                                    To = recipients,
                                };
                                await Xamarin.Essentials.Email.ComposeAsync(message);
                            }
                            catch (FeatureNotSupportedException fbsEx)
                            {
                                // Email is not supported on this device 
                                App.Toast("Email is not supported on this device", AppConstants.TypeOfToast.Warning, "top", 10);
                            }
                            catch (Exception ex)
                            {
                                // Some other exception occurred
                                App.Toast("Some other exception occurred contact Lordanex", AppConstants.TypeOfToast.Error, "bottom", 10);
                            }
                        }
                        else
                        {
                            App.Toast("This will not work on simulator", AppConstants.TypeOfToast.Error, "bottom", 10);
                        }
                    }
                }

                

            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device 
                App.Toast("Email is not supported on this device", AppConstants.TypeOfToast.Warning, "top", 10);
            }
            catch (Exception ex)
            {
                // Some other exception occurred
                App.Toast("Some other exception occurred contact Lordanex", AppConstants.TypeOfToast.Error, "bottom", 10);
            }



        }




        /// <summary>
        /// Returns a one-line description of the last known position, or a short reason when the
        /// lookup throws; a null location with no exception gives an empty string.
        /// GetLastKnownLocationAsync returns the cached fix without requesting a new one.
        /// </summary>
        private async Task<string> GetLocationMessageAsync()
        {
            var locationOut = string.Empty;

            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    // Altitude is nullable, so a fix without it reads, for example, "Latitude:
                    // 51.5, Longitude: -0.12, Altitude: " with nothing after the last label.
                    locationOut = $"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}";
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                locationOut = "Location not supported on device";
            }
            catch (FeatureNotEnabledException fneEx)
            {
                locationOut = "Location not enabled on device";
            }
            catch (PermissionException pEx)
            {
                locationOut = "Location permission exception";
            }
            catch (Exception ex)
            {
                // The general handler comes last; placed earlier, it would take the not-supported,
                // not-enabled and permission cases that have their own messages.
                locationOut = "Unable to get location";
            }

            return locationOut;
        }

        /// <summary>
        /// Builds the report as one div with bold section headings and &lt;/br&gt; line breaks:
        /// profile, notifications, location and list, access, then application and device details,
        /// followed by every non-empty app log entry in order. It reads App.Session and the active
        /// location and list without null checks, so it needs a session with both.
        /// </summary>
        string GenerateHtmlLog()
        {
            var location = App.SessionGetActiveLocation(false);
            var list = App.SessionGetActiveList();
            var session = App.Session;

            // Profile Info

            var resultMessage = "<div>";

            resultMessage += "<b>Profile Info:</b></b></br>";
            resultMessage += $"Name: {session.FriendlyName} ({session.PersonId})</br>";
            resultMessage += $"Role Name: {session.RoleName} ({session.RoleId})</br>";
            resultMessage += $"Username: {session.UserName}</br>";
            resultMessage += $"Mobile Number: {session.Cell}</br>";
            resultMessage += $"Features: {session.Features}</br>";
            resultMessage += $"Avatar Index: {session.AvatarIndex}</br></br>";


            // The password token and password are written as fixed asterisks, so neither value
            // appears in the report.
            resultMessage += "Password Token: ****</br>";
            resultMessage += "Password: ****</br>";
            resultMessage += $"Message Signature: {session.MessageSignature}</br></br>";

            // Notifications
            resultMessage += "<b>Notifications:</b></br>";
            resultMessage += $"Alert On Positions: {session.AlertOnPositions}</br>";
            resultMessage += $"Is Sms Active: {session.IsActiveSms}</br>";
            resultMessage += $"Is Email Active: {session.IsActiveEmail}</br>";
            resultMessage += $"Is Push Active: {session.IsActivePush}</br></br>";

            // Location & List
            resultMessage += "<b>Location Info:</b></br>";
            resultMessage += $"Location: {location.Name} ({location.LocationId})</br>";
            resultMessage += $"List: {list.ListName} ({list.UplistConfigId})</br>";
            // These two lines use this view model's copies, while the geo lines below use the
            // location's own values.
            resultMessage += $"Is Position Time Shown: {this.IsPositionTimeShown}</br>";
            resultMessage += $"Is Position Countdown Shown: {this.IsPositionCountdownShown}</br>";
            resultMessage += $"Is Location Geo Active: {location.IsGeoActive}</br>";
            resultMessage += $"Location Geo Range: {location.GeoRange}</br></br>";


            // Access
            resultMessage += "<b>Access:</b></br>";
            // These lines use the display names resolved by GetRoleName in the constructor, not
            // the raw role ids.
            resultMessage += $"Mobile Add Role: {this.MobileAddRole}</br>";
            resultMessage += $"Mobile Remove Role: {this.MobileRemoveRole}</br>";
            resultMessage += $"Mobile Contact Role: {this.MobileContactRole}</br>";
            resultMessage += $"Mobile Remove Other Role: {this.MobileRemoveOtherRole}</br>";
            resultMessage += $"Mobile Comment Role: {this.MobileCommentRole}</br>";
            resultMessage += $"Mobile Return Role: {this.MobileReturnRole}</br>";
            resultMessage += $"Is Rep Browser Access: {session.IsRepBrowserAccess}</br>";
            resultMessage += $"Is Manager Turn Off: {session.IsManagerTurnOff}</br>";
            resultMessage += $"Assigned Desktop View: {session.AssignedDesktopView}</br></br>";


            // Application
            resultMessage += "<b>Application:</b></br>";
            // Version and build come from Xamarin.Essentials VersionTracking, not from the AppVer
            // property shown on the page.
            resultMessage += $"Current Version {VersionTracking.CurrentVersion}</br>";
            resultMessage += $"Current Build {VersionTracking.CurrentBuild}</br>";
            resultMessage += $"Api Path {App.ApiPath}</br>";
            resultMessage += $"Lordanex Comment: {session.LordanexComment}</br>";
            resultMessage += $"Row Ver: {session.RowVer}</br>";

            // Reports Wi-Fi whenever it is among the active connection profiles, including when
            // cellular is active too.
            if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
            {
                resultMessage += "Active Wi-Fi connection</br>";
            }
            else
            {
                resultMessage += "Not Wi-Fi connection</br>";
            }

            // Width and height are the main display's size in pixels, and density is its scale
            // factor; a 1080 by 2340 display at density 3 prints "Screen:1080x2340 - 3".
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            var width = mainDisplayInfo.Width;
            var height = mainDisplayInfo.Height;
            var density = mainDisplayInfo.Density;

            resultMessage += $"Screen:{width}x{height} - {density}</br>";

            // The position lookup runs on a pool thread, and Wait blocks until it finishes, so
            // this method stays synchronous; the lambda appends to the captured resultMessage,
            // which puts the position line before the log section.
            Task.Run(async () =>
            {
                var locationMessage = await GetLocationMessageAsync();

                resultMessage += $"Location: {locationMessage}</br></br>";
            }).Wait();



            // Log
            resultMessage += "<b>Log:</b></br>";

            // Null or empty log entries are skipped; each remaining entry gets its own line, in
            // the order App.AppLog yields them.
            foreach (var item in App.AppLog)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    resultMessage += $"{item}</br>";
                }
            }

            resultMessage += "</div>";

            return resultMessage;
        }


        /// <summary>
        /// Maps a role id to display text: ids 0 through 9 have names, and any other id, negative
        /// ones included, returns "unknown". For example, GetRoleName(6) returns "Supervisor" and
        /// GetRoleName(10) returns "unknown".
        /// </summary>
        public static string GetRoleName(int roleId)
        {
            var result = "unknown";
            switch (roleId)
            {
                case 0:
                    result = "Disabled";
                    break;

                case 1:
                    result = "TNU Administrator";
                    break;

                case 2:
                    result = "TNU Representative";
                    break;

                case 3:
                    result = "Customer Enterprise";
                    break;

                case 4:
                    result = "Customer Manager";
                    break;

                case 5:
                    result = "Manager";
                    break;

                case 6:
                    result = "Supervisor";
                    break;

                case 7:
                    result = "Representative";
                    break;

                case 8:
                    result = "Device";
                    break;

                case 9:
                    result = "API";
                    break;
            }

            return result;
        }
    }
}
