// Stand-in for Android.App.PendingIntent (Mono.Android): an intent handed to a notification.
using System;
using Android.Content;

namespace Android.App
{
    public sealed class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// The head targets API 33 (its manifest), and from API 31 on Android refuses a pending
        /// intent that states neither FLAG_IMMUTABLE nor FLAG_MUTABLE.
        /// </summary>
        private const int TargetSdkVersion = 33;

        private PendingIntent(Intent intent, PendingIntentFlags flags)
        {
            Intent = intent;
            Flags = flags;
        }

        internal Intent Intent { get; private set; }

        internal PendingIntentFlags Flags { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            if (TargetSdkVersion >= 31 && (flags & (PendingIntentFlags.Immutable | PendingIntentFlags.Mutable)) == 0)
            {
                throw new ArgumentException(
                    "Targeting S+ (version 31 and above) requires that one of FLAG_IMMUTABLE or FLAG_MUTABLE be specified when creating a PendingIntent.");
            }
            return new PendingIntent(intent, flags);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 33554432,
        Immutable = 67108864,
        OneShot = 1073741824
    }
}
