using System;
using System.Threading.Tasks;
using FenraLin.Interfaces;
using FenraLin.Models;
using Xamarin.Essentials;

namespace FenraLin.Android.Implementations
{
    /// <summary>
    /// Local notifications: each one is shown on the phone's screen when it is due and raised to
    /// the app as NotificationReceived.
    /// </summary>
    public class AndroidNotificationManager : INotificationManager
    {
        public event EventHandler NotificationReceived;

        public void Initialize()
        {
        }

        public async void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            if (notifyTime.HasValue && notifyTime.Value > DateTime.Now)
            {
                await Task.Delay(notifyTime.Value - DateTime.Now);
            }
            ReceiveNotification(title, message);
        }

        public void ReceiveNotification(string title, string message)
        {
            StandInHost.Show($"notification: {title}: {message}");
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }
    }
}
