using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    /// <summary>
    /// The short day name of a date in the binding's culture, e.g. "man." for a Monday in Danish;
    /// anything else gives empty text.
    /// </summary>
    public class DateToDayNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DateTime date ? date.ToString("ddd", culture) : "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
