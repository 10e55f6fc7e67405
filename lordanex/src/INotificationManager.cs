/*
 * Pairs sending a notification, whose optional notifyTime defaults to null, with receiving one.
 * Subscribers learn of a received notification through NotificationReceived and the
 * NotificationEventArgs class below.
 */
using System;

namespace lordanex
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        void SendNotification(string title, string message, string msgtype, DateTime? notifyTime = null);
        void ReceiveNotification(string title, string message, string msgtype, bool isBackground);
    }

    /// <summary>
    /// What NotificationReceived hands on: the notification ReceiveNotification was given.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string MsgType { get; set; }
        public bool IsBackground { get; set; }
    }
}
