/*
 * Queries employee absence entries through the realm provider. All hides entries whose sync action
 * is Delete, Failed selects entries whose sync status is Failed, and AllByGroupId matches on group
 * id. FindByGroupId takes the first result of AllByGroupId.
 */
using System.Linq;
using System.Reflection;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using FenraLin.Database.Models.Enums;
using Realms;

namespace FenraLin.Database.Queries
{
    public class EmployeeAbsenceEntryQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public EmployeeAbsenceEntryQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<EmployeeAbsenceEntry> All()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(
                realm =>
                    realm.All<EmployeeAbsenceEntry>()
                        .Where(x => x._SyncAction != (int)SyncAction.Delete)
                , MuteProviderRequests, methodName);
        }

        public IQueryable<EmployeeAbsenceEntry> Failed()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<EmployeeAbsenceEntry>().Where(x => x._SyncStatus == (int)SyncStatus.Failed),
             MuteProviderRequests, methodName);
        }

        public EmployeeAbsenceEntry FindByGroupId(string groupId)
        {
            var temp = AllByGroupId(groupId);
            // No ordering is applied, so when several entries share a group id the one returned is
            // whichever the query yields first; no match, or a null or empty id, gives null.
            return temp.FirstOrDefault();
        }

        public IQueryable<EmployeeAbsenceEntry> AllByGroupId(string groupId)
        {
            if (string.IsNullOrEmpty(groupId)) return Enumerable.Empty<EmployeeAbsenceEntry>().AsQueryable();

            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Unlike All, this does not skip entries marked Delete, so FindByGroupId can return
            // one.
            return _realmProvider.Readonly(realm => realm.All<EmployeeAbsenceEntry>().Where(x => x.GroupId == groupId), MuteProviderRequests, methodName);
        }
    }
}
