/*
 * Cuts a bound value's text to the first N characters, where N comes from the converter parameter,
 * so "Mandag" with parameter 3 gives "Man". A null value gives an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{

    public class SubstringTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var returnValue = string.Empty;
            if (value == null)
            {
                return returnValue;
            }

            // The parameter must be present and parse as an int; otherwise int.Parse or ToString
            // throws.
            var substringTo = int.Parse(parameter.ToString());
            var text = value.ToString();
            // Text shorter than N is returned whole, which avoids a Substring range error.
            if (substringTo > text.Length)
            {
                return text;
            }

            returnValue = text.Substring(0, substringTo);

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
