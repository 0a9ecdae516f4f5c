// Stand-in for Syncfusion's calendar events (CalendarEventCollection, CalendarInlineEvent): the
// events a calendar shows on its days, as the app builds them.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class CalendarEventCollection : ObservableCollection<CalendarInlineEvent>
    {
    }

    public class CalendarInlineEvent
    {
        public string Subject { get; set; }

        public bool IsAllDay { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public Color Color { get; set; }
    }
}
