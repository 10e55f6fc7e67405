/*
 * Pairs two string events with matching Raise methods, so interface holders can publish and
 * subscribe.
 */
using System;
namespace lordanex.Message
{
    public interface INotificationsReceiver
    {
        event EventHandler<string> ErrorReceived;
        event EventHandler<string> NotificationReceived;

        void RaiseErrorReceived(string message);
        void RaiseNotificationReceived(string message);
    }
}
