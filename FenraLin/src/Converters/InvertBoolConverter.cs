using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    /// <summary>
    /// True for false and false for true; a value that is not a bool counts as false.
    /// </summary>
    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool flag && flag);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
