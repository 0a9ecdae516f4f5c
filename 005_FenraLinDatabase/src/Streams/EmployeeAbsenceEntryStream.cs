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
    /// Publishes all employee absence entries; the fields and property named for salary entries
    /// hold absence entries here.
    /// </summary>
    public class EmployeeAbsenceEntryStream : BaseStream
    {
        private readonly EmployeeAbsenceEntryQuery _salaryEntryQuery;

        private readonly BehaviorSubject<List<EmployeeAbsenceEntry>> _salaryEntries = new BehaviorSubject<List<EmployeeAbsenceEntry>>(new List<EmployeeAbsenceEntry>());
        public IObservable<List<EmployeeAbsenceEntry>> SalaryEntries => _salaryEntries;

        public EmployeeAbsenceEntryStream(RealmProvider realmProvider, EmployeeAbsenceEntryQuery workEntryQuery) : base(realmProvider)
        {
            _salaryEntryQuery = workEntryQuery;
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            // Any change to absence entries reloads the whole list through the query.
            realm.All<EmployeeAbsenceEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null) return;
                if (changes.InsertedIndices.Any() || changes.DeletedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("salaryEntry");
            }).DisposeWith(SubscriptionDisposable);

            // Initial load so subscribers receive the current rows before any change happens.
            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            // A throwing query keeps the previously published list.
            try
            {
                var workEntries = _salaryEntryQuery.All();
                this._salaryEntries.OnNext(workEntries.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
