/*
 * Saves, clears and bulk-flags Audit records through a RealmProvider, and relies on an AuditQuery
 * to find the audits to flag. Each public method wraps its Realm work in a provider Update call,
 * passing MuteProviderRequests and a label. Any exception becomes a printed message and a false
 * result.
 */
using System;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;

namespace FenraLin.Database.Actions
{
    public class AuditAction : BaseData
    {
        private readonly RealmProvider _realmProvider;
        private readonly AuditQuery _auditQuery;

        public AuditAction(RealmProvider realmProvider, AuditQuery auditQuery)
        {
            _realmProvider = realmProvider;
            _auditQuery = auditQuery;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public bool Save(Audit record)
        {
            if (record == null)
                return false;
            return _realmProvider.Update(realm =>
            {
                try
                {
                    realm.Add(record, true);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "Save");
        }
        
        /// <summary>
        /// Deletes every stored Audit; when there are none it still returns true.
        /// </summary>
        public bool RemoveAll()
        {
            return _realmProvider.Update(realm =>
            {
                try
                {
                    realm.RemoveAll<Audit>();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "RemoveAll");
        }
        
        public bool SetAllUnhandledSyncAsHandled()
        {
            return _realmProvider.Update(realm =>
            {
                try
                {
                    // The audits to flag come from AuditQuery.AllNotHandledSyncFailed. Each one
                    // gets Handled set to true and is re-added with update set, so it overwrites
                    // the stored object with the same primary key.
                    var result = _auditQuery.AllNotHandledSyncFailed();
                    foreach (var audit in result)
                    {
                        audit.Handled = true;
                        realm.Add(audit, true);
                    }
                }
                catch (Exception e)
                {
                    // An exception partway through the loop stops it there and yields false.
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "SetAllUnhandledSyncAsHandled");
        }
    }
}
