/*
 * Keeps an observable list of absence types current. SubscribeToData watches the AbsenceType
 * collection and calls NewData on any insert, delete or modification, plus once with "init".
 * UpdateData reruns AbsenceTypeQuery.All and pushes a fresh list on AbsenceTypes.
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
    public class AbsenceTypeStream : BaseStream
    {
        private readonly AbsenceTypeQuery _absenceTypeQuery;

        /// <summary>
        /// Seeded with an empty list, so a new subscriber gets an empty list at once and then the
        /// latest loaded one.
        /// </summary>
        private readonly BehaviorSubject<List<AbsenceType>> _absenceTypes = new BehaviorSubject<List<AbsenceType>>(new List<AbsenceType>());
        public IObservable<List<AbsenceType>> AbsenceTypes => _absenceTypes;

        public AbsenceTypeStream(RealmProvider realmProvider, AbsenceTypeQuery absenceTypeQuery) : base(realmProvider)
        {
            _absenceTypeQuery = absenceTypeQuery;
            // The query is assigned before Initialize, so it is already set if the base class
            // calls the overrides from there.
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            realm.All<AbsenceType>().SubscribeForNotifications((sender, changes, error) =>
            {
                // Realm's first callback carries no change set, so it is skipped and the explicit
                // NewData("init") below does the initial load.
                if (error != null || changes == null) return;
                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("absenceType");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                var absenceTypes = _absenceTypeQuery.All();
                // If the query throws, nothing is published and subscribers keep the previous
                // list.
                this._absenceTypes.OnNext(absenceTypes.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
