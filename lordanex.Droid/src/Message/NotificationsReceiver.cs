using System;

[assembly: Xamarin.Forms.Dependency(typeof(lordanex.Droid.Message.NotificationsReceiver))]

namespace lordanex.Droid.Message
{
    /// <summary>
    /// Raises its events synchronously on the caller's thread. With no subscribers, nothing
    /// happens.
    /// </summary>
    public class NotificationsReceiver : lordanex.Message.INotificationsReceiver
    {
        public event EventHandler<string> ErrorReceived;
        public event EventHandler<string> NotificationReceived;

        public void RaiseErrorReceived(string message)
        {
            this.ErrorReceived?.Invoke(this, message);
        }

        public void RaiseNotificationReceived(string message)
        {
            this.NotificationReceived?.Invoke(this, message);
        }
    }
}
