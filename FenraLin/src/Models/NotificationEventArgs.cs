/*
 * Event data that carries a notification's title and message as settable strings.
 */
using System;

namespace FenraLin.Models
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
