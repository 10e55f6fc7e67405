// Stand-in for Android.App.NotificationManager, Notification and NotificationChannel (Mono.Android):
// a posted notification is shown as one console line.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        public static NotificationManager FromContext(Context context)
        {
            return (NotificationManager)context.GetSystemService(Context.NotificationService);
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (gate)
            {
                channels[channel.Id] = channel;
            }
        }

        /// <summary>
        /// Shows the notification as "[notification] title: text". As on Android 13, nothing is
        /// shown without the POST_NOTIFICATIONS permission or when its channel was never created;
        /// the line says why, as the system's developer warning does.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            if (Application.Context.CheckSelfPermission(Android.Manifest.Permission.PostNotifications) != Permission.Granted)
            {
                Console.WriteLine("[notification] not posted: POST_NOTIFICATIONS is not granted");
                return;
            }

            lock (gate)
            {
                if (notification.ChannelId == null || !channels.ContainsKey(notification.ChannelId))
                {
                    Console.WriteLine("[notification] not posted: no channel \"" + notification.ChannelId + "\"");
                    return;
                }
            }

            Console.WriteLine("[notification] " + notification.Title + ": " + notification.Text);
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId { get; set; }

        internal string Title { get; set; }

        internal string Text { get; set; }

        internal int SmallIcon { get; set; }

        internal bool AutoCancel { get; set; }

        internal bool ShowWhen { get; set; }

        internal PendingIntent ContentIntent { get; set; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        internal string Id { get; private set; }

        internal string Name { get; private set; }

        internal NotificationImportance Importance { get; private set; }

        public string Description { get; set; }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }
}
