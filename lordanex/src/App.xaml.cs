using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using lordanex.Messages;
using lordanex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex
{
    /// <summary>
    /// The application: holds the session and the state the pages share, and the helpers for
    /// toasts, alerts, the busy overlay, the log and the server time.
    /// </summary>
    public partial class App : Application
    {
        private const string SupportEmail = "mobilesupport@support-desk.example";

        private static HttpClient _httpClient;

        public App()
        {
            InitializeComponent();

            DependencyService.Get<INotificationManager>().Initialize();

            MainPage = new AppShell();
        }

        protected override void OnResume()
        {
            MessagingCenter.Send(new OnWakeMessage(), "OnWakeMessage");
        }

        #region Network and app

        /// <summary>
        /// The server the login page picked; LORDANEX_API_PATH, when set, points the client at
        /// another server instead.
        /// </summary>
        public static string ApiPath { get; set; }

        /// <summary>
        /// Built on first use from the API path; setting it to null makes the next request build
        /// it again.
        /// </summary>
        public static HttpClient HttpClient
        {
            get
            {
                if (_httpClient == null)
                {
                    var path = Environment.GetEnvironmentVariable("LORDANEX_API_PATH") ?? ApiPath;
                    _httpClient = new HttpClient { BaseAddress = new Uri(path) };
                }

                return _httpClient;
            }
            set { _httpClient = value; }
        }

        public static string AppVer => VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";

        /// <summary>
        /// The push token the messaging service gave this device.
        /// </summary>
        public static string AppToken { get; set; }

        #endregion

        #region State

        public static Session Session { get; set; }

        public static object TempData { get; set; }
        public static object TempDataCollection { get; set; }
        public static int SelectedListId { get; set; }
        public static bool IsMessageAsAlert { get; set; }
        public static bool IsPositionTimeShown { get; set; }
        public static bool AutoStartDrive { get; set; }
        public static PermissionStatus LocationPermissionStatus { get; set; }
        public static string ServerAvatarPath { get; set; }
        public static int ServerAvatarIndex { get; set; }
        public static List<GeoHistory> CurrentDriveList { get; set; }
        public static DriveHistory SelectedDrive { get; set; }
        public static List<ReportData> ReportDatas { get; set; } = new List<ReportData>();

        public static TimeSpan ServerClientOffset { get; set; }
        public static bool IsServerClientOffsetAfter { get; set; }

        #endregion

        #region Session

        /// <summary>
        /// The session's current location; with none set, the first one. isAlert shows an error
        /// when the session has no location.
        /// </summary>
        public static Location SessionGetActiveLocation(bool isAlert = false)
        {
            var location = Session?.Locations?.FirstOrDefault(l => l.LocationId == Session.CurrentLocationId)
                ?? Session?.Locations?.FirstOrDefault();
            if (location == null && isAlert)
            {
                Alert("Data Error:001", "Please contact Lordanex", "CLOSE");
            }

            return location;
        }

        /// <summary>
        /// The list the session works on, from the current location's lists.
        /// </summary>
        public static List SessionGetActiveList()
        {
            return SessionGetActiveLocation()?.Lists?.FirstOrDefault(l => l.UplistConfigId == Session.CurrentListId);
        }

        /// <summary>
        /// Makes the list current and tells the pages and the menu, with the list name as the
        /// message.
        /// </summary>
        public static void SessionSetActiveList(int listId)
        {
            Session.CurrentListId = listId;
            SelectedListId = listId;
            var list = SessionGetActiveList();
            MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ActiveListChanged", Message = list?.ListName?.ToUpper() }, "UserInterfaceTaskMessage");
        }

        /// <summary>
        /// Makes the location current with its default list; the user's card shows its name.
        /// </summary>
        public static void SessionSetActiveLocation(int locationId)
        {
            Session.CurrentLocationId = locationId;
            if (Session.UserDetails != null)
            {
                Session.UserDetails.LocationName = SessionGetActiveLocation()?.Name;
            }

            SessionSetActiveList(SessionGetDefaultAssignedListId());
        }

        /// <summary>
        /// The list of the current location the signed-in person is assigned to; else its first
        /// list.
        /// </summary>
        public static int SessionGetDefaultAssignedListId()
        {
            var location = SessionGetActiveLocation();
            var assigned = location?.Reps?.FirstOrDefault(r => r.PersonId == Session.PersonId)?.ListId ?? 0;
            if (location?.Lists != null && location.Lists.Any(l => l.UplistConfigId == assigned))
            {
                return assigned;
            }

            return location?.Lists?.OrderBy(l => l.DisplayOrder).FirstOrDefault()?.UplistConfigId ?? 0;
        }

        /// <summary>
        /// Picks the active location when the menu is first built and returns it.
        /// </summary>
        public static Location SessionInit()
        {
            var location = SessionGetActiveLocation();
            if (location != null)
            {
                Session.CurrentLocationId = location.LocationId;
            }

            return location;
        }

        /// <summary>
        /// Gets the session again from the server for another location, keeping the sign-in.
        /// </summary>
        public static async Task SessionReInit(int locationId)
        {
            var result = await new DataRepository().SessionInit(GetDeviceInfo(), Session.Cell, false);
            if (result?.Session != null)
            {
                result.Session.IsAuthenticated = Session.IsAuthenticated;
                Session = result.Session;
            }

            Session.CurrentLocationId = locationId;
        }

        /// <summary>
        /// Marks the session signed in and hands the device's push registration on.
        /// </summary>
        public static void SessionActivate()
        {
            Session.IsAuthenticated = true;
            MessagingCenter.Send(new RegisterPushMessage { IsFirstRegistration = true }, "RegisterPushMessage");
        }

        /// <summary>
        /// The reps of the current list.
        /// </summary>
        public static List<Reps> SessionCurrentListReps()
        {
            return (SessionGetActiveLocation()?.Reps ?? new List<Reps>()).Where(r => r.ListId == Session.CurrentListId).ToList();
        }

        /// <summary>
        /// Gets the session again from the server for the number and activates it.
        /// </summary>
        public static async Task RefreshLogin(string cell, bool sendCode)
        {
            var result = await new DataRepository().SessionInit(GetDeviceInfo(), cell, sendCode);
            if (result?.Session != null)
            {
                result.Session.CurrentLocationId = Session?.CurrentLocationId ?? 0;
                result.Session.CurrentListId = Session?.CurrentListId ?? 0;
                Session = result.Session;
                SessionActivate();
                MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ShellMenuUpdate", Message = "ShellMenuUpdate" }, "UserInterfaceTaskMessage");
            }
        }

        public static DeviceInfoDto GetDeviceInfo()
        {
            var device = DependencyService.Get<IDependencyService>();
            return new DeviceInfoDto
            {
                DeviceId = device?.GetDeviceId(),
                Platform = DeviceInfo.Platform.ToString(),
                DeviceType = DeviceInfo.DeviceType.ToString(),
                AppVersion = VersionTracking.CurrentVersion,
                AppBuild = VersionTracking.CurrentBuild,
                Carrier = device?.GetCarrierName(),
                IpAddress = device?.GetIPV4Address()
            };
        }

        /// <summary>
        /// A user's assignment is done on the desktop for the lists named in the session's
        /// AssignedDesktopView (comma separated list ids).
        /// </summary>
        public static bool IsAssignDesktop(int listId)
        {
            return (Session?.AssignedDesktopView ?? string.Empty).Split(',').Any(id => id.Trim() == listId.ToString());
        }

        /// <summary>
        /// The team colour of a rep of the current location; gray for anybody else.
        /// </summary>
        public static string GetRepTeamColor(int personId)
        {
            return SessionGetActiveLocation()?.Reps?.FirstOrDefault(r => r.PersonId == personId)?.TeamColor ?? "Gray";
        }

        #endregion

        #region Time

        /// <summary>
        /// Now at the active location (UTC plus its offset in hours), corrected by the difference
        /// to the server's clock measured at login.
        /// </summary>
        public static DateTime GetServerTime()
        {
            var location = SessionGetActiveLocation();
            var now = location == null ? DateTime.Now : DateTime.UtcNow.AddHours(location.TimeOffset);
            now = DateTime.SpecifyKind(now, DateTimeKind.Unspecified);
            return IsServerClientOffsetAfter ? now + ServerClientOffset : now - ServerClientOffset;
        }

        #endregion

        #region UI

        public static void ShowHideBusy(bool isShown = false, string message = "")
        {
            var device = DependencyService.Get<IDependencyService>();
            if (isShown)
            {
                device?.BusyShow(message);
            }
            else
            {
                device?.BusyHide();
            }
        }

        public static void Toast(string message, AppConstants.TypeOfToast toastType, string position = "bottom", int seconds = 3)
        {
            DependencyService.Get<IDependencyService>()?.ShowToast(string.Empty, message, toastType);
        }

        public static void Alert(string message, string title = "Lordanex", string button = "OK")
        {
            Device.BeginInvokeOnMainThread(async () => await Current.MainPage.DisplayAlert(title, message, button));
        }

        /// <summary>
        /// Leaves the pushed page, then opens the list.
        /// </summary>
        public static void NavigateHomeTwoStep()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.Navigation.PopAsync();
                await Shell.Current.GoToAsync("///home");
            });
        }

        #endregion

        #region Log

        public static List<string> AppLog { get; } = new List<string>();
        public static string LastDataErrorMessage { get; set; }
        public static DateTime? LastExceptionDate { get; set; }
        public static int ApiErrorCount { get; set; }

        /// <summary>
        /// Keeps the entry for the support log and writes it to the device log.
        /// </summary>
        public static void AddLog(string message)
        {
            var entry = DateTime.Now.ToString("HH:mm:ss") + " " + message;
            lock (AppLog)
            {
                AppLog.Add(entry);
            }

            Console.WriteLine("[log] " + entry);
        }

        public static void AddPageLoadLog(string message)
        {
            AddLog("Page: " + message);
        }

        /// <summary>
        /// Mails the log to support through the server.
        /// </summary>
        public static async void SendSupportLog()
        {
            string body;
            lock (AppLog)
            {
                body = string.Join("</br>", AppLog);
            }

            var sent = await new DataRepository().MobileSupportMessage(new SupportMailDto { Subject = "Lordanex log " + Session?.FriendlyName, Message = body }, SupportEmail);
            Toast(sent ? "Log sent" : "Log send failure, please try to send manually", sent ? AppConstants.TypeOfToast.Info : AppConstants.TypeOfToast.Error);
        }

        #endregion
    }
}
