/*
 * Keeps the absence-entry list current. The Realm subscription on EmployeeAbsenceEntry objects
 * calls NewData for any insert, delete or modification and once with "init", and UpdateData then
 * reloads through EmployeeAbsenceEntryQuery.All and publishes on AbsenceEntries.
 */
using System;
using System.Collections.Generic;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using FenraLin.Database.Queries;
using Realms;
using System.Linq;
using System.Reactive.Subjects;

namespace FenraLin.Database.Streams
{
    /// <summary>
    /// Publishes all employee absence entries.
    /// </summary>
    public class EmployeeAbsenceEntryStream : BaseStream
    {
        private readonly EmployeeAbsenceEntryQuery _absenceEntryQuery;

        /// <summary>
        /// The empty seed list is what subscribers receive until the first reload.
        /// </summary>
        private readonly BehaviorSubject<List<EmployeeAbsenceEntry>> _absenceEntries = new BehaviorSubject<List<EmployeeAbsenceEntry>>(new List<EmployeeAbsenceEntry>());
        public IObservable<List<EmployeeAbsenceEntry>> AbsenceEntries => _absenceEntries;

        public EmployeeAbsenceEntryStream(RealmProvider realmProvider, EmployeeAbsenceEntryQuery absenceEntryQuery) : base(realmProvider)
        {
            _absenceEntryQuery = absenceEntryQuery;
            // The query field is set first, so it is in place before Initialize can lead to
            // UpdateData reading it.
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            realm.All<EmployeeAbsenceEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                // Skips error callbacks and the initial one, whose change set is null.
                if (error != null || changes == null) return;
                if (changes.InsertedIndices.Any() || changes.DeletedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("absenceEntry");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // Both parameters are ignored; the query decides what is published. An exception
                // leaves the previous list in place.
                var absenceEntries = _absenceEntryQuery.All();
                this._absenceEntries.OnNext(absenceEntries.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
