using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    /// <summary>
    /// A date and time as short text in the binding's culture, e.g. "14-03-2024 09:30" in Danish;
    /// anything else gives empty text.
    /// </summary>
    public class DateToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DateTime date ? date.ToString("g", culture) : "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
