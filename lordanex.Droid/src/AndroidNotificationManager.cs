using System;
using Android.App;
using Android.Content;
using AndroidX.Core.App;

[assembly: Xamarin.Forms.Dependency(typeof(lordanex.Droid.AndroidNotificationManager))]

namespace lordanex.Droid
{
    /// <summary>
    /// Android implementation of INotificationManager: posts notifications on MainActivity's
    /// channel and hands received pushes to the shared code's NotificationReceived handlers.
    /// </summary>
    public class AndroidNotificationManager : INotificationManager
    {
        public event EventHandler NotificationReceived;

        /// <summary>
        /// Creates the channel every notification of the app is posted on (Android 8 and later
        /// show no notification without one).
        /// </summary>
        public void Initialize()
        {
            var channel = new NotificationChannel(MainActivity.CHANNEL_ID, "Lordanex", NotificationImportance.Default);
            NotificationManager.FromContext(Android.App.Application.Context).CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Posts the notification at once; tapping it opens MainActivity.
        /// </summary>
        public void SendNotification(string title, string message, string msgtype, DateTime? notifyTime = null)
        {
            var context = Android.App.Application.Context;
            var pendingIntent = PendingIntent.GetActivity(context, 0, new Intent(context, typeof(MainActivity)), PendingIntentFlags.Immutable);
            var builder = new NotificationCompat.Builder(context, MainActivity.CHANNEL_ID)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);
            NotificationManager.FromContext(context).Notify(0, builder.Build());
        }

        public void ReceiveNotification(string title, string message, string msgtype, bool isBackground)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message, MsgType = msgtype, IsBackground = isBackground });
        }
    }
}
