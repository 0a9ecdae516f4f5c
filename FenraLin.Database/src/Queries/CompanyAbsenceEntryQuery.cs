/*
 * Queries company absence entries through the realm provider. All hides entries whose sync action
 * is Delete, Failed picks entries whose sync status is Failed, and AllByGroupId matches on group
 * id. FindByGroupId materialises that group and hands the list to CompanyAbsenceEntry.MergeEntries
 * to form one entry.
 */
using System.Linq;
using System.Reflection;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Realms;

namespace FenraLin.Database.Queries
{
    public class CompanyAbsenceEntryQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public CompanyAbsenceEntryQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<CompanyAbsenceEntry> All()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // An entry marked Delete whose sync failed is left out here, but Failed still returns
            // it because Failed does not look at the sync action.
            return _realmProvider.Readonly(realm => realm.All<CompanyAbsenceEntry>().Where(x => x._SyncAction != (int)SyncAction.Delete),
             MuteProviderRequests, methodName);
        }

        public IQueryable<CompanyAbsenceEntry> Failed()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<CompanyAbsenceEntry>().Where(x => x._SyncStatus == (int)SyncStatus.Failed),
             MuteProviderRequests, methodName);
        }

        public CompanyAbsenceEntry FindByGroupId(string groupId)
        {
            var temp = AllByGroupId(groupId);
            // ToList runs the query before merging, so MergeEntries works on a fixed list; a null
            // or empty group id gives it an empty list.
            return CompanyAbsenceEntry.MergeEntries(temp.ToList());
        }

        public IQueryable<CompanyAbsenceEntry> AllByGroupId(string groupId)
        {
            if (string.IsNullOrEmpty(groupId)) return Enumerable.Empty<CompanyAbsenceEntry>().AsQueryable();

            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Unlike All, this match does not skip entries whose sync action is Delete.
            return _realmProvider.Readonly(realm => realm.All<CompanyAbsenceEntry>().Where(x => x.GroupId == groupId),
                MuteProviderRequests, methodName);
        }
    }
}
