using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reactive.Linq;

namespace FenraLin.Extensions
{
    /// <summary>
    /// Reading typed and stored number texts, and small helpers the view models share.
    /// </summary>
    public static class ValueExtensions
    {
        /// <summary>
        /// Takes a comma or a dot as the decimal separator, so "7,5" typed on a Danish phone and
        /// "7.5" from the services both read 7.5; text that is no number reads 0.
        /// </summary>
        public static decimal GetAsDecimal(this string value)
        {
            decimal.TryParse(value?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var result);
            return result;
        }

        public static float GetAsFloat(this string value)
        {
            return (float)value.GetAsDecimal();
        }

        public static string FirstCharToUpper(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
        }

        public static void Foreach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Publishes each time the named property of the source changes.
        /// </summary>
        public static IObservable<PropertyChangedEventArgs> WhenPropertyChanged(this INotifyPropertyChanged source, string propertyName)
        {
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    handler => source.PropertyChanged += handler,
                    handler => source.PropertyChanged -= handler)
                .Select(change => change.EventArgs)
                .Where(args => args.PropertyName == propertyName);
        }
    }
}
