/*
 * Contract for notifications: initialize, send with an optional time, receive a title and message,
 * and raise NotificationReceived to subscribers.
 */
using System;

namespace FenraLin.Interfaces
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        void SendNotification(string title, string message, DateTime? notifyTime = null);
        void ReceiveNotification(string title, string message);
    }
}
