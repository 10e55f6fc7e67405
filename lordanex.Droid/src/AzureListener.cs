using System;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using WindowsAzure.Messaging.NotificationHubs;

namespace lordanex.Droid
{
    /// <summary>
    /// Handles Notification Hubs pushes by posting a system notification, plus a toast when the app
    /// is in the foreground.
    /// </summary>
    public class AzureListener : Java.Lang.Object, INotificationListener
    {
        public void OnPushNotificationReceived(Context context, INotificationMessage message)
        {
            Intent resultIntent = new Intent(context, typeof(MainActivity));
            resultIntent.AddFlags(ActivityFlags.ClearTop);
            // Tapping opens MainActivity and clears the activities above it. OneShot lets the
            // pending intent be used only once; Immutable is the mutability Android 12 requires.
            PendingIntent resultPendingIntent = PendingIntent.GetActivity(context, 0, resultIntent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable);

            NotificationCompat.Builder builder = new NotificationCompat.Builder(context, MainActivity.CHANNEL_ID);
            builder
                .SetContentTitle(message.Title)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetContentText(message.Body)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(resultPendingIntent);

            NotificationManager notificationManager = NotificationManager.FromContext(context);
            // The notification id is always 0, so each push replaces the previous notification
            // instead of adding another.
            notificationManager.Notify(0, builder.Build());

            var dependency = Xamarin.Forms.DependencyService.Get<IDependencyService>();
            if (dependency != null && dependency.IsForegrounded())
            {
                dependency.ShowToast(message.Title, message.Body, AppConstants.TypeOfToast.Notification);
            }

            // The app routes the push by its msgtype (AppShell.ShowNotification).
            string msgtype;
            message.Data.TryGetValue("msgtype", out msgtype);
            Xamarin.Forms.DependencyService.Get<INotificationManager>().ReceiveNotification(message.Title, message.Body, msgtype, dependency == null || !dependency.IsForegrounded());
        }
    }
}
