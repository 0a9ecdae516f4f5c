/*
 * Publishes the current list of sick leave entries as an observable. A Realm notification on
 * SickLeaveEntry calls NewData whenever rows are inserted, deleted or modified, and one explicit
 * "init" request follows the subscription. UpdateData re-reads all entries through the query and
 * pushes them into a BehaviorSubject.
 */
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

namespace FenraLin.Database.Streams
{
    public class SickLeaveEntryStream : BaseStream
    {
        readonly SickLeaveEntryQuery _sickLeaveEntryQuery;

        public SickLeaveEntryStream(RealmProvider realmProvider, SickLeaveEntryQuery sickLeaveEntryQuery) : base(realmProvider)
        {
            _sickLeaveEntryQuery = sickLeaveEntryQuery;
            Initialize();
        }

        /// <summary>
        /// The subject starts with an empty list, so a new subscriber gets that list straight away
        /// and later the latest published one.
        /// </summary>
        private readonly BehaviorSubject<List<SickLeaveEntry>> _sickLeaveEntries = new BehaviorSubject<List<SickLeaveEntry>>(new List<SickLeaveEntry>());
        public IObservable<List<SickLeaveEntry>> SickLeaveEntries => _sickLeaveEntries;

        protected override void SubscribeToData(Realm realm)
        {
            realm.All<SickLeaveEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                // The first callback carries null changes and is skipped here; the explicit "init"
                // request below takes its place.
                if (error != null || changes == null) return;

                if (changes.InsertedIndices.Any() || changes.DeletedIndices.Any() || changes.ModifiedIndices.Any())
                {
                    NewData("sickLeaveEntry");
                }
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }

        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                var query = _sickLeaveEntryQuery.All();
                // Errors while reading are swallowed, which leaves subscribers with the last list
                // published.
                _sickLeaveEntries.OnNext(query.ToList());
            }
            catch (Exception) { /* ignored */ }
        }
    }
}
