/*
 * Decides whether an entry may be deleted, using its sync status and its approval status. Values
 * that are not entries are never deletable.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryCanBeDeletedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                // Sync status takes priority: a synced entry is locked and a failed one is always
                // deletable, whatever its approval status.
                switch (entry.SyncStatus)
                {
                    case SyncStatus.HasSynced:
                        return false;
                    case SyncStatus.HasFailed:
                        return true;
                    default:
                        if (entry.ApprovalStatus == ApprovalStatus.Created || entry.ApprovalStatus == ApprovalStatus.Undefined) // only equals true when sync has ended, because when hasFailed sync status is a shield
                        {
                            // A created or undefined entry that is still syncing may be deleted.
                            if (entry.SyncStatus == SyncStatus.IsSyncing) return true;
                            if (entry.SyncStatus == SyncStatus.HasSynced && entry.Updated.AddHours(2) > DateTimeOffset.Now) return true;
                        }

                        // Otherwise only closed and approved entries are locked; rejected, created
                        // and undefined ones can be deleted.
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
