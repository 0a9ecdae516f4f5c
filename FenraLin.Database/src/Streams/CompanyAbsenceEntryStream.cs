/*
 * Publishes all company absence entries. Any insert, delete or modification of CompanyAbsenceEntry
 * objects, plus one start-up call with "init", makes UpdateData reload them through
 * CompanyAbsenceEntryQuery.All and push the list on CompanyAbsenceEntry.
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
    public class CompanyAbsenceEntryStream : BaseStream
    {
        private readonly CompanyAbsenceEntryQuery _companyAbsenceEntryQuery;

        /// <summary>
        /// Seeded with an empty list, so a subscriber receives a value immediately, before any data
        /// has been read.
        /// </summary>
        private readonly BehaviorSubject<List<CompanyAbsenceEntry>> _companyAbsenceEntries = new BehaviorSubject<List<CompanyAbsenceEntry>>(new List<CompanyAbsenceEntry>());
        public IObservable<List<CompanyAbsenceEntry>> CompanyAbsenceEntry => _companyAbsenceEntries;

        public CompanyAbsenceEntryStream(RealmProvider realmProvider, CompanyAbsenceEntryQuery companyAbsenceEntryQuery) : base(realmProvider)
        {
            _companyAbsenceEntryQuery = companyAbsenceEntryQuery;
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            realm.All<Models.CompanyAbsenceEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                // A null change set marks Realm's first callback and an error means no usable
                // change information, so neither triggers a reload.
                if (error != null || changes == null) return;
                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("companyAbsenceEntry");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                var companyAbsenceEntries = _companyAbsenceEntryQuery.All();
                // ToList makes a new List for every emission. If the query throws, nothing is sent
                // and the last list stays current.
                this._companyAbsenceEntries.OnNext(companyAbsenceEntries.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
