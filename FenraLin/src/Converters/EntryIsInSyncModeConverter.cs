/*
 * Returns true when an entry has any pending sync action, that is, when its SyncAction is not
 * None. Non-entries and null give false, and conversion back is not supported.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryIsInSyncModeConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry) return SyncAction.None != entry.SyncAction;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
