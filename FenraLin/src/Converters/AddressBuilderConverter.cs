using System;
using System.Globalization;
using FenraLin.Integrations.MapBox.Model;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    /// <summary>
    /// The two lines of an address suggestion. Parameter "title" gives the address itself
    /// ("Flakhaven 2"); "description" gives the rest of the full place name ("5000 Odense C"), or
    /// the whole place name when it does not start with the address.
    /// </summary>
    public class AddressBuilderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is AddressCompletionFeature feature))
                return "";
            if ((string)parameter == "title")
                return feature.text_da;

            var placeName = feature.place_name_da ?? "";
            var prefix = feature.text_da + ", ";
            return !string.IsNullOrEmpty(feature.text_da) && placeName.StartsWith(prefix) ? placeName.Substring(prefix.Length) : placeName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
