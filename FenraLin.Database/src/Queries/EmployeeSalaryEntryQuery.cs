/*
 * Queries employee salary entries through the realm provider. All hides entries whose sync action
 * is Delete, Failed selects entries whose sync status is Failed, and AllByGroupId matches on group
 * id. FindByGroupId returns the first entry of that group.
 */
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Realms;
using System.Linq;
using System.Reflection;

namespace FenraLin.Database.Queries
{
    public class EmployeeSalaryEntryQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public EmployeeSalaryEntryQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<EmployeeSalaryEntry> All()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Only entries whose stored sync action equals the Delete value are dropped; an entry
            // with any other sync action stays in the result.
            return _realmProvider.Readonly(
                realm => realm.All<EmployeeSalaryEntry>()
                        .Where(x => x._SyncAction != (int)SyncAction.Delete)
                , MuteProviderRequests, methodName);
        }

        public IQueryable<EmployeeSalaryEntry> Failed()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<EmployeeSalaryEntry>().Where(x => x._SyncStatus == (int)SyncStatus.Failed),
             MuteProviderRequests, methodName);
        }

        public EmployeeSalaryEntry FindByGroupId(string groupId)
        {
            var temp = AllByGroupId(groupId);
            // With several entries in one group the first yielded wins, since nothing sorts them;
            // an empty result gives null.
            return temp.FirstOrDefault();
        }

        public IQueryable<EmployeeSalaryEntry> AllByGroupId(string groupId)
        {
            // A null or empty group id returns an empty in-memory queryable without calling the
            // provider, so the realm is not touched and no label is built.
            if (string.IsNullOrEmpty(groupId)) return Enumerable.Empty<EmployeeSalaryEntry>().AsQueryable();

            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<EmployeeSalaryEntry>().Where(x => x.GroupId == groupId), MuteProviderRequests, methodName);
        }
    }
}
