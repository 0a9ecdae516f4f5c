/*
 * Shows an entry's date, or its date range, in day.month.year form converted to local time.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryToIntervalConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                // Entries on the same calendar day show one date; otherwise both dates are joined
                // by " - ". The comparison uses the stored dates, while the display converts to
                // local time.
                return entry.FromDate.Date == entry.ToDate.Date
                  ? entry.FromDate.ToLocalTime().ToString("dd.MM.yyyy")
                  : entry.FromDate.ToLocalTime().ToString("dd.MM.yyyy") + " - " + entry.ToDate.ToLocalTime().ToString("dd.MM.yyyy");
            
            }
            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
