/*
 * Reads salary entries from a Realm database by running each query lambda through the provider's
 * Readonly call, together with the base class's MuteProviderRequests flag and a label built by
 * reflection from the calling method. All hides rows marked for deletion, and Failed picks rows
 * whose sync failed. FindByGroupId loads every row sharing a group id through AllByGroupId and
 * merges them into one entry.
 */
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using System.Linq;
using System.Reflection;

namespace FenraLin.Database.Queries
{
    public class SalaryEntryQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public SalaryEntryQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<SalaryEntry> All()
        {
            string memberName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Hides rows whose _SyncAction equals Delete; any other action value passes.
            return _realmProvider.Readonly<IQueryable<SalaryEntry>>(
                realm => realm.All<SalaryEntry>()
                .Where(x => x._SyncAction != (int)SyncAction.Delete),
                MuteProviderRequests, memberName);
        }

        public IQueryable<SalaryEntry> Failed()
        {
            string memberName = MethodBase.GetCurrentMethod().GetClassAndName();
            // This filter ignores _SyncAction, so a failed row already marked for deletion is
            // still returned.
            return _realmProvider.Readonly<IQueryable<SalaryEntry>>(
                realm => realm.All<SalaryEntry>()
                .Where(x => x._SyncStatus == (int)SyncStatus.Failed),
                MuteProviderRequests, memberName);
        }

        public SalaryEntry FindByGroupId(string groupId)
        {
            var allGrouped = AllByGroupId(groupId);
            // ToList materialises the group before merging; a null or empty id gives MergeEntries
            // an empty list.
            return SalaryEntry.MergeEntries(allGrouped.ToList());
        }

        public IQueryable<SalaryEntry> AllByGroupId(string groupId)
        {
            if (string.IsNullOrEmpty(groupId))
            {
                // Returns early without calling the provider.
                return Enumerable.Empty<SalaryEntry>().AsQueryable();
            }

            string memberName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly<IQueryable<SalaryEntry>>(
                realm => realm.All<SalaryEntry>().Where(x => x.GroupId == groupId),
                MuteProviderRequests, memberName);
        }
    }
}
