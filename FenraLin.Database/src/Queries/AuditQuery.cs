/*
 * Queries audit records through the shared realm provider at three levels of filtering: all
 * records, those not yet handled, and the unhandled ones of the sync-error type. Each method
 * passes the provider its query, the inherited MuteProviderRequests value and a label for the
 * calling method.
 */
using System.Linq;
using System.Reflection;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using FenraLin.Database.Models.Enums;
using Newtonsoft.Json;
using Realms;

namespace FenraLin.Database.Queries
{
    public class AuditQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public AuditQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<Audit> All()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<Audit>(), MuteProviderRequests, methodName);
        }

        public IQueryable<Audit> AllNotHandled()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // AllNotHandledSyncFailed repeats this Handled test and adds a type check, so a change
            // to what counts as unhandled has to be made in both methods.
            return _realmProvider.Readonly(realm => realm.All<Audit>().Where(x => x.Handled == false), MuteProviderRequests, methodName);
        }

        public IQueryable<Audit> AllNotHandledSyncFailed()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Narrows the unhandled audits to those whose type is SyncError, compared through the
            // stored integer field.
            return _realmProvider.Readonly(realm => realm.All<Audit>().Where(x => x.Handled == false && x._AuditType == (int)AuditType.SyncError), MuteProviderRequests, methodName);
        }
    }
}
