/*
 * Publishes the audits that record a sync failure and are not yet handled. The Realm subscription
 * watches SyncError audits, and each change reloads the list through
 * AuditQuery.AllNotHandledSyncFailed into Audits.
 */
using System;
using System.Collections.Generic;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;
using System.Linq;
using System.Reactive.Subjects;

namespace FenraLin.Database.Streams
{
    public class AuditUnhandledEntriesStream : BaseStream
    {
        private readonly AuditQuery _auditQuery;

        /// <summary>
        /// Starts as an empty list, so subscribers see no failures until the first load completes.
        /// </summary>
        private readonly BehaviorSubject<List<Audit>> _audits = new BehaviorSubject<List<Audit>>(new List<Audit>());
        public IObservable<List<Audit>> Audits => _audits;

        public AuditUnhandledEntriesStream(RealmProvider realmProvider, AuditQuery auditQuery) : base(realmProvider)
        {
            _auditQuery = auditQuery;
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            // Watches only SyncError audits; marking one handled counts as a modification, which
            // triggers the reload that removes it from the list.
            realm.All<Audit>().Where(x => x._AuditType == (int)Models.Enums.AuditType.SyncError).SubscribeForNotifications((sender, changes, error) =>
            {
                // Errors and the initial change-less callback are ignored. The initial load comes
                // from NewData("init") instead.
                if (error != null || changes == null) return;
                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("audit");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // The subscription covers every SyncError audit, while this query narrows the
                // published list to the unhandled ones.
                var audits = _auditQuery.AllNotHandledSyncFailed();
                this._audits.OnNext(audits.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
