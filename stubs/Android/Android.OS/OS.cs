// Stand-in for Android.OS (Mono.Android): Bundle, the build version and binders, as the head calls
// them.
using System;

namespace Android.OS
{
    /// <summary>
    /// Saved instance state. The launcher starts the activity fresh, so it is always passed null.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The stand-in phone runs Android 13 (API 33).
            /// </summary>
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.Tiramisu; }
            }
        }
    }

    public enum BuildVersionCodes
    {
        M = 23,
        Tiramisu = 33
    }

    public interface IBinder
    {
    }

    /// <summary>
    /// A binder handed to clients of a service in the same process.
    /// </summary>
    public class Binder : Java.Lang.Object, IBinder
    {
    }
}
