// Stand-in for Android.App.Activity (Mono.Android): the lifecycle the launcher drives, the window
// and runtime permission requests.
using System;
using System.Threading;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        private static int startedActivities;

        private Window window;

        public Application Application
        {
            get { return (Application)Android.App.Application.Context; }
        }

        public Window Window
        {
            get { return window ?? (window = new Window()); }
        }

        /// <summary>
        /// True while an activity of the app is started (visible), as the process importance
        /// reports it.
        /// </summary>
        internal static bool IsAnyStarted
        {
            get { return Volatile.Read(ref startedActivities) > 0; }
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        private bool isRequestingPermissions;

        /// <summary>
        /// The system's permission dialog answers later, through OnRequestPermissionsResult on the
        /// main thread. The stand-in phone's user grants every permission asked for. As on Android,
        /// one request is open at a time: another made meanwhile is answered at once with empty
        /// results (a cancellation).
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            if (isRequestingPermissions)
            {
                Console.WriteLine("[permission] cancelled " + string.Join(", ", permissions) + ": another request is open");
                OnRequestPermissionsResult(requestCode, new string[0], new Permission[0]);
                return;
            }
            isRequestingPermissions = true;
            var asked = (string[])permissions.Clone();
            MainThread.Current.Post(() =>
            {
                isRequestingPermissions = false;
                var results = new Permission[asked.Length];
                for (var i = 0; i < asked.Length; i++)
                {
                    GrantPermission(asked[i]);
                    results[i] = Permission.Granted;
                }
                Console.WriteLine("[permission] granted " + string.Join(", ", asked));
                OnRequestPermissionsResult(requestCode, asked, results);
            });
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
            Interlocked.Increment(ref startedActivities);
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
            Interlocked.Decrement(ref startedActivities);
        }

        protected virtual void OnRestart()
        {
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            OnStart();
        }

        internal void PerformResume()
        {
            OnResume();
        }

        /// <summary>
        /// The activity leaves the screen (home, or back at the task's root on Android 12 and
        /// later): OnPause, then OnStop.
        /// </summary>
        internal void PerformPauseStop()
        {
            OnPause();
            OnStop();
        }

        /// <summary>
        /// The stopped activity comes back (launcher icon, tapped notification): OnRestart, OnStart,
        /// OnResume.
        /// </summary>
        internal void PerformRestart()
        {
            OnRestart();
            OnStart();
            OnResume();
        }
    }
}
