/*
 * Starts the Android host for the Xamarin.Forms app and connects it to push notifications,
 * location permissions and drive tracking. OnCreate starts the Azure Notification Hub with its
 * listener, registers the Syncfusion license, initializes Essentials, dialogs, maps and Forms,
 * loads App and then subscribes to two MessagingCenter messages. A RegisterPushMessage registers
 * App.AppToken with the hub in the background, tagged with the session's cell value, and a "Start"
 * DriveMessage stores a new DriveService in GeoManager. OnStart asks for location and notification
 * permissions under one request code, and OnRequestPermissionsResult logs the outcome through
 * App.AddLog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using Firebase.Messaging;
using lordanex.Messages;
using Syncfusion.Licensing;
using WindowsAzure.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.Droid
{
    [Activity(Label = "lordanex", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize )]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Assigned in OnCreate before UserDialogs.Init, whose factory reads it, so dialogs attach
        /// to the most recently created activity.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        /// <summary>
        /// Replaced with a new DriveService on each "Start" DriveMessage; no code here clears it.
        /// </summary>
        public static DriveService GeoManager { get; set; }

        private const string NotificationHubName = "push";
        private const string ConnectionString = "<notification-hub-connection-string>";
        private const string License = "<syncfusion-license-key>";

        private const string Template = "{\"notification\":{\"body\":\"$(body)\",\"title\":\"$(title)\"},\"data\":{\"title\":\"$(title)\",\"body\":\"$(body)\"}}";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The listener is set before Start so it is already in place when the hub begins
            // delivering messages.
            WindowsAzure.Messaging.NotificationHubs.NotificationHub.SetListener(new AzureListener());
            WindowsAzure.Messaging.NotificationHubs.NotificationHub.Start(this.Application,NotificationHubName, ConnectionString);

            // These layouts must be set before base.OnCreate, which FormsAppCompatActivity uses to
            // build the tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            Instance = this;

            // Registered before LoadApplication so the license is in place before any Syncfusion
            // control is built by the app's pages.
            SyncfusionLicenseProvider.RegisterLicense(License);

            base.OnCreate(savedInstanceState);

            // Essentials, dialogs, maps and Forms are initialized after base.OnCreate and before
            // LoadApplication, since the pages App creates may use any of them.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            UserDialogs.Init(() => Instance);

            Xamarin.FormsMaps.Init(this, savedInstanceState);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
        
            LoadApplication(new App());

            var drawable = ContextCompat.GetDrawable(this, Resource.Drawable.activitybackground);
            drawable.SetBounds(0, 0, 60, 60);
            Window.DecorView.Background = drawable;

            var intent = new Intent(this, typeof(MainActivity));

            // Runs on every OnCreate, so each new activity instance subscribes again with itself
            // as subscriber.
            WireupServices();
         }
        internal static readonly string CHANNEL_ID = "DefaultChannel";
        private void WireupServices()
        {
            MessagingCenter.Subscribe<RegisterPushMessage>(
                this, "RegisterPushMessage",
                (message) =>
                {
                    // Registration needs a session with a cell value; without one the message is
                    // ignored.
                    if ((App.Session != null) && (App.Session.Cell != null))
                    {
                        // Register is a blocking network call, so it runs on the thread pool; the
                        // task is not awaited and the subscriber returns at once.
                        Task.Run(async () =>
                        {
                            var context = Android.App.Application.Context;
                            var hub = new NotificationHub(NotificationHubName, ConnectionString, context);
                            // The session's cell value is the only tag attached to this device
                            // registration.
                            var result = hub.Register(App.AppToken, new string[] { App.Session.Cell });
                            return;
                        });
                    }
                    return;
                });

            MessagingCenter.Subscribe<DriveMessage>(this, "DriveMessage", (message) =>
            {
                // Only the exact string "Start" acts; any other value, "Stop" included, leaves
                // GeoManager unchanged.
                if (message.StartOrStop == "Start")
                {
                    GeoManager = new DriveService();
                }
            });


        }


        private readonly string[] LocationPermissions =
        {
         Manifest.Permission.AccessCoarseLocation,
         Manifest.Permission.AccessFineLocation
        };

        private readonly string[] PushPermissions =
        {
         Manifest.Permission.PostNotifications
        };


        /// <summary>
        /// The notification requests in OnStart reuse this code, so their results also arrive in
        /// the location branch of the handler.
        /// </summary>
        private const int RequestLocationId = 0;

        /// <summary>
        /// For code 0, the first grant result alone picks the branch, and the permission names at
        /// positions 0 and 1 decide which lines are logged; other codes go to the base handler.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
            {
            if (requestCode == RequestLocationId)
            {
                if ((grantResults.Length >= 1) && grantResults.FirstOrDefault() == Permission.Granted)
                {
                    if ((grantResults.Length >= 1) && (permissions[0] == Android.Manifest.Permission.AccessCoarseLocation))
                    {
                        App.AddLog("Android Permission ACCESS_COARSE_LOCATION Granted");
                    }

                    if ((grantResults.Length >= 2) && (permissions[1] == Android.Manifest.Permission.AccessFineLocation))
                    {
                        App.AddLog("Android Permission ACCESS_FINE_LOCATION Granted");
                    }

                    return;
                }
                else
               {
                  // IsFirstLaunchEver becomes "True" or "False"; denials are logged only after the
                  // first launch, and on the first launch the method ends with nothing logged.
                  var initialLoad = VersionTracking.IsFirstLaunchEver.ToString();
                  if (initialLoad == "False")
                  {
                     if ((grantResults.Length >= 1) && (permissions[0] == Android.Manifest.Permission.AccessCoarseLocation)) 
                     {
                      App.AddLog("Android Permission ACCESS_COARSE_LOCATION Denied");
                      }

                   if ((grantResults.Length >= 2) && (permissions[1] == Android.Manifest.Permission.AccessFineLocation)) 
                    {
                        App.AddLog("Android Permission ACCESS_FINE_LOCATION Denied");
                     }

                        return;
                   }
               }
          }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }




        /// <summary>
        /// GetMyMemoryState fills the info for this process; any importance other than Foreground,
        /// such as Visible, counts as background.
        /// </summary>
        private bool isApplicationInTheBackground()
        {
            var appProcessInfo = new ActivityManager.RunningAppProcessInfo();
            Android.App.ActivityManager.GetMyMemoryState(appProcessInfo);
            return appProcessInfo.Importance != Android.App.Importance.Foreground;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runtime permission checks exist only from API 23 (M); on older versions the method
            // continues and then returns at the API 33 check.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Android answers one request at a time, so when fine location is missing location
                // and notifications are asked for together, and not again below.
                if (CheckSelfPermission(Manifest.Permission.AccessFineLocation) != (Permission.Granted))
                {
                    RequestPermissions(LocationPermissions.Concat(PushPermissions).ToArray(), RequestLocationId);
                    return;
                }
            }

            string[] notificationPermissions =
          {
            Manifest.Permission.PostNotifications
        };


            // Below API 33 (Tiramisu) notifications need no runtime grant, so there is nothing to
            // ask for.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return;
            }

            if (CheckSelfPermission(Manifest.Permission.PostNotifications) != Permission.Granted)
            {
                // Reached only when fine location is already granted, so notifications are asked
                // for alone here.
                RequestPermissions(notificationPermissions, RequestLocationId);
            }
        }

    }
}
