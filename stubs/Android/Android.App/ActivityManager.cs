// Stand-in for Android.App.ActivityManager (Mono.Android): the process importance the head reads to
// tell foreground from background.
namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Foreground while an activity of the app is started, otherwise cached in the background.
        /// </summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState)
        {
            outState.Importance = Activity.IsAnyStarted ? Importance.Foreground : Importance.Cached;
        }

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
        }
    }

    public enum Importance
    {
        Foreground = 100,
        Cached = 400
    }
}
