/*
 * Publishes all employee salary entries on SalaryEntries. The EmployeeSalaryEntry collection is
 * watched for inserts, deletes and modifications, and each change, plus one start-up call with
 * "init", reloads the list through EmployeeSalaryEntryQuery.All.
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
    public class EmployeeSalaryEntryStream : BaseStream
    {
        private readonly EmployeeSalaryEntryQuery _salaryEntryQuery;

        /// <summary>
        /// BehaviorSubject seeded with an empty list, so subscribers always get a current value on
        /// subscribing.
        /// </summary>
        private readonly BehaviorSubject<List<EmployeeSalaryEntry>> _salaryEntries = new BehaviorSubject<List<EmployeeSalaryEntry>>(new List<EmployeeSalaryEntry>());
        public IObservable<List<EmployeeSalaryEntry>> SalaryEntries => _salaryEntries;

        public EmployeeSalaryEntryStream(RealmProvider realmProvider, EmployeeSalaryEntryQuery workEntryQuery) : base(realmProvider)
        {
            _salaryEntryQuery = workEntryQuery;
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            realm.All<EmployeeSalaryEntry>().SubscribeForNotifications((sender, changes, error) =>
            {
                // Error callbacks and the initial change-less callback cause no reload.
                if (error != null || changes == null) return;
                if (changes.InsertedIndices.Any() || changes.DeletedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("salaryEntry");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // Each reload publishes a new list made by ToList. A throwing query publishes
                // nothing, so the last list stays.
                var workEntries = _salaryEntryQuery.All();
                this._salaryEntries.OnNext(workEntries.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
