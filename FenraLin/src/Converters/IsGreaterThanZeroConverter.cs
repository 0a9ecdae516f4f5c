using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    /// <summary>
    /// True for a count above zero; a value that is not an int counts as zero.
    /// </summary>
    public class IsGreaterThanZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int count && count > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
