/*
 * Applies the same rules as the deletion check, plus one more: entries whose end date falls in
 * year 9999 are not editable. Failed entries are the exception, because the failed branch returns
 * before the year test.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryCanBeEditedConverter : IValueConverter
    {
        /// <summary>
        /// End-date year that marks a registration without a real end.
        /// </summary>
        private const int OpenEndedRegistrationYear = 9999;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                switch (entry.SyncStatus)
                {
                    case SyncStatus.HasSynced:
                        return false;
                    case SyncStatus.HasFailed:
                        return true;
                    default:
                        // Runs before the syncing check, so an open-ended entry stays read-only
                        // even while syncing.
                        if (entry.ToDate.Year == OpenEndedRegistrationYear) return false; // not editable, absence of kind "for-ever" can not be updated yet
                        if (entry.ApprovalStatus == ApprovalStatus.Created || entry.ApprovalStatus == ApprovalStatus.Undefined) // only equals true when sync has ended, because when hasFailed sync status is a shield
                        {
                            if (entry.SyncStatus == SyncStatus.IsSyncing) return true;
                            if (entry.SyncStatus == SyncStatus.HasSynced && entry.Updated.AddHours(2) > DateTimeOffset.Now) return true;
                        }

                        // Closed and approved entries are locked; rejected, created and undefined
                        // ones are editable.
                        return entry.ApprovalStatus switch
                        {
                            ApprovalStatus.Closed => false,
                            ApprovalStatus.Approved => false,
                            _ => true
                        };
                }
            }
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
