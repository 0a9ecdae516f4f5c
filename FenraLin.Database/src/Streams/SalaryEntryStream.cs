/*
 * Publishes the current list of salary entries as an observable. Realm change notifications on
 * SalaryEntry, and one explicit initial request, call the base stream's NewData. UpdateData,
 * overridden here, re-runs the salary entry query and pushes a fresh list into a BehaviorSubject
 * that starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;

namespace FenraLin.Database.Streams
{
    public class SalaryEntryStream : BaseStream
    {
        readonly SalaryEntryQuery _salaryEntryQuery;

        public SalaryEntryStream(RealmProvider realmProvider, SalaryEntryQuery workEntryQuery) : base(realmProvider)
        {
            // The query is assigned before Initialize so that it is already set if base-class work
            // started there reaches UpdateData.
            _salaryEntryQuery = workEntryQuery;
            Initialize();
        }

        private readonly BehaviorSubject<List<SalaryEntry>> _salaryEntries = new BehaviorSubject<List<SalaryEntry>>(new List<SalaryEntry>());
        public IObservable<List<SalaryEntry>> SalaryEntries => _salaryEntries;

        protected override void SubscribeToData(Realm realm)
        {
            // This watches SalaryEntry, so changes to salary rows trigger a refresh here.
            realm.All<SalaryEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                // Realm passes null changes on the first callback, so that one is skipped; the
                // NewData("init") call below covers the initial load.
                if (error != null || changes == null) return;

                if (changes.InsertedIndices.Any() || changes.DeletedIndices.Any() || changes.ModifiedIndices.Any())
                {
                    NewData("salaryEntry");
                }
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }

        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                var query = _salaryEntryQuery.All();
                // ToList copies the results, so subscribers get a snapshot rather than a live
                // query; any exception is swallowed and the last list stays current.
                _salaryEntries.OnNext(query.ToList());
            }
            catch (Exception) { /* ignored */ }
        }
    }
}
