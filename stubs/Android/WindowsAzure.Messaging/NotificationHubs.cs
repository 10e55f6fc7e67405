// Stand-in for WindowsAzure.Messaging (Xamarin.Azure.NotificationHubs.Android): the hub client the
// head registers its token with, and the hub SDK that hands pushes to the app's listener.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class NotificationHub : Java.Lang.Object
    {
        /// <summary>
        /// The connection string is the hub's secret; the stand-in hub accepts any.
        /// </summary>
        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
        }

        /// <summary>
        /// Registers the device's push token with its tags, shown as one line. As the SDK does, a
        /// missing token is refused.
        /// </summary>
        public Registration Register(string pnsHandle, params string[] tags)
        {
            if (string.IsNullOrWhiteSpace(pnsHandle))
            {
                throw new ArgumentException("pnsHandle");
            }

            Console.WriteLine("[push] registered " + pnsHandle + " tags=" + string.Join(",", tags ?? new string[0]));
            return new Registration(pnsHandle, tags);
        }
    }

    public class Registration : Java.Lang.Object
    {
        internal Registration(string pnsHandle, string[] tags)
        {
            PNSHandle = pnsHandle;
            Tags = tags ?? new string[0];
        }

        internal string PNSHandle { get; private set; }

        internal ICollection<string> Tags { get; private set; }
    }
}

namespace WindowsAzure.Messaging.NotificationHubs
{
    public static class NotificationHub
    {
        private static INotificationListener listener;
        private static Application application;

        public static void SetListener(INotificationListener notificationListener)
        {
            listener = notificationListener;
        }

        public static void Start(Application app, string hubName, string connectionString)
        {
            application = app;
        }

        /// <summary>
        /// Hands a push to the app's listener, once the hub has been started.
        /// </summary>
        internal static void Deliver(INotificationMessage message)
        {
            var current = listener;
            if (application != null && current != null)
            {
                current.OnPushNotificationReceived(application, message);
            }
        }
    }

    public interface INotificationListener
    {
        void OnPushNotificationReceived(Context context, INotificationMessage message);
    }

    public interface INotificationMessage
    {
        string Title { get; }

        string Body { get; }

        IDictionary<string, string> Data { get; }
    }

    internal sealed class NotificationMessage : INotificationMessage
    {
        internal NotificationMessage(string title, string body, IDictionary<string, string> data)
        {
            Title = title;
            Body = body;
            Data = data;
        }

        public string Title { get; private set; }

        public string Body { get; private set; }

        public IDictionary<string, string> Data { get; private set; }
    }
}
