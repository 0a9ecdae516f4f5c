using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    /// <summary>
    /// The icon of a page's leading button: "cancel" when the page has a close button, else the
    /// "left_arrow" back icon.
    /// </summary>
    public class BackOrCloseButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool hasCloseButton && hasCloseButton ? "cancel" : "left_arrow";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
