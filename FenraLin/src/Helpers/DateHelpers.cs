/*
 * Turns Unix timestamps in seconds, given as a number or as text, into UTC DateTime values.
 */
using System;

namespace FenraLin.Helpers
{
    public static class DateHelpers
    {
        public static DateTime ToDateTime(double unixTimeStamp)
        {
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dateTime = dateTime.AddSeconds(unixTimeStamp);
            return dateTime;
        }

        public static DateTime ToDateTime(string unixTimeStamp)
        {
            // Parsing uses the current culture; text that does not parse gives DateTime.MinValue
            // instead of throwing.
            if (double.TryParse(unixTimeStamp, out var timestamp)) return ToDateTime(timestamp);
            return DateTime.MinValue;
        }
    }
}
