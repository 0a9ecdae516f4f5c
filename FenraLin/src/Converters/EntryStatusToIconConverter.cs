/*
 * Picks a status icon name for an entry. A pending sync action wins, then a failed sync, then the
 * approval status. Unknown approval statuses and non-entries yield an empty string, and the names
 * come from the nested constants class.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryStatusToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                var isInSyncMode = SyncAction.None != entry.SyncAction;
                var hasFailedSync = SyncStatus.HasFailed == entry.SyncStatus;

                // Because this check comes first, an entry that both has a sync action and a
                // failed status shows the syncing icon.
                if (isInSyncMode) return ImageFileName.StatusSyncing;
                if (hasFailedSync) return ImageFileName.StatusFailed;

                switch (entry.ApprovalStatus)
                {
                    case ApprovalStatus.Closed:
                        return ImageFileName.StatusProcessed;
                    case ApprovalStatus.Approved:
                        return ImageFileName.StatusApproved;
                    case ApprovalStatus.Rejected:
                        return ImageFileName.StatusRejected;
                    case ApprovalStatus.Created:
                        return ImageFileName.StatusPending;
                    default:
                        return string.Empty;
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>
        /// Image names shared by the branches above; changing a value changes the name returned to
        /// the binding.
        /// </summary>
        private static class ImageFileName
        {
            public const string StatusSyncing = "status_syncing";
            public const string StatusFailed = "status_failed";
            public const string StatusProcessed = "status_processed";
            public const string StatusApproved = "status_approved";
            public const string StatusRejected = "status_rejected";
            public const string StatusPending = "status_pending";
        }
    }
}
