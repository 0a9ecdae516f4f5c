/*
 * Publishes the current list of vacation entries as an observable. A Realm notification on
 * VacationEntry calls NewData for any change, and "init" is requested once after subscribing.
 * UpdateData re-runs the vacation entry query and pushes the results into a BehaviorSubject that
 * starts with an empty list.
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
    public class VacationEntryStream : BaseStream
    {
        readonly VacationEntryQuery _vacationEntryQuery;

        public VacationEntryStream(RealmProvider realmProvider, VacationEntryQuery vacationEntryQuery) : base(realmProvider)
        {
            _vacationEntryQuery = vacationEntryQuery;
            Initialize();
        }

        private readonly BehaviorSubject<List<VacationEntry>> _vacationEntries = new BehaviorSubject<List<VacationEntry>>(new List<VacationEntry>());
        public IObservable<List<VacationEntry>> VacationEntries => _vacationEntries;

        protected override void SubscribeToData(Realm realm)
        {
            realm.All<VacationEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null) return;

                // Any inserted, deleted or modified row triggers a refresh; several changes in one
                // callback still produce a single NewData call.
                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() || changes.ModifiedIndices.Any())
                {
                    NewData("vacationEntry");
                }
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }


        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // realm and fromSource are not used; the query is re-run in full and its results
                // are copied into a new list for subscribers.
                var query = _vacationEntryQuery.All();
                _vacationEntries.OnNext(query.ToList());
            }
            catch (Exception) { /* ignored */ }
        }
    }
}
