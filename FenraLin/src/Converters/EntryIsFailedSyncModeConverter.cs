/*
 * Returns true only for an entry whose sync status is HasFailed; anything else, including null,
 * gives false. Used as a boolean binding value, and conversion back is not supported.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryIsFailedSyncModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry) return SyncStatus.HasFailed == entry.SyncStatus;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
