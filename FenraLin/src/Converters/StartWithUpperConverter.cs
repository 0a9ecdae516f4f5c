/*
 * Capitalizes the first character of a bound string and leaves the rest unchanged, so "ferie"
 * becomes "Ferie"; empty strings and non-string values give an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class StartWithUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text && text.Length > 0)
            {
                // The whole string is uppercased with the current culture and only its first
                // character is kept.
                return $"{text.ToUpper()[0]}{text.Substring(1)}";
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
