/*
 * Picks an image name by searching the value's lowercased text for keywords. Null, or text with no
 * match, falls back to flextime.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class IconConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value==null)
            {
                return "flextime";
            }
            // Checks run in order and the first match wins, so text containing both "ferie" and
            // "flex" gets the vacation image. Substring matching also hits longer words, e.g.
            // "feriedage".
            string text = value.ToString().ToLower();
            if(text.Contains("ferie") || text.Contains("vacation")) return "vacation";
            if(text.Contains("sygdom") || text.Contains("sickness")) return "sickness";
            if(text.Contains("omsorgsdag") || text.Contains("care")) return "heart";
            if(text.Contains("fleks") || text.Contains("flex")) return "flextime";
            if(text.Contains("timebank")) return "timebank";
            if(text.Contains("afspadsering")) return "flextime";
            if(text.Contains("senior")) return "heart";
            return "flextime";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
