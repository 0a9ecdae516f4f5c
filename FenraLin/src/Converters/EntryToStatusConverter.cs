/*
 * Gives the translated status text for an entry, with the same order as the icon converter: an
 * active sync action, then a failed sync, then the approval status. Undefined approval status and
 * non-entries give an empty string.
 */
using System;
using System.Globalization;
using DryIoc;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Interfaces;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryToStatusConverter : IValueConverter
    {
        /// <summary>
        /// Resolved once when the class is first used, so the container must hold an
        /// ITranslationProvider by then.
        /// </summary>
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                var isInSyncMode = SyncAction.None != entry.SyncAction;
                var hasFailedSync = SyncStatus.HasFailed == entry.SyncStatus;

                if (isInSyncMode) return TranslateProvider.TokenToText("Converter.Sync", "Synkroniserer..");
                if (hasFailedSync) return TranslateProvider.TokenToText("sync.error", "Der er sket en fejl");

                // Each approval status has its own translation token; an ApprovalStatus member
                // without a case here shows an empty string.
                return entry.ApprovalStatus switch
                {
                    ApprovalStatus.Approved => TranslateProvider.TokenToText("sync.approved", "Godkendt"),
                    ApprovalStatus.Closed => TranslateProvider.TokenToText("sync.processed", "Lønbehandlet"),
                    ApprovalStatus.Rejected => TranslateProvider.TokenToText("sync.rejected", "Afvist"),
                    ApprovalStatus.Created => TranslateProvider.TokenToText("sync.awaiting", "Afventer godkendelse"),
                    _ => string.Empty
                };
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
