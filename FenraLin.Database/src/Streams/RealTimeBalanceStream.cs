/*
 * Publishes the RealTimeBalance records to observers, sorted by CustomerSpecificName. A Realm
 * notification on all RealTimeBalance objects calls NewData when they change, and NewData is also
 * called once with "init". UpdateData reads the records through the query and pushes a sorted list
 * into a BehaviorSubject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;
using System.Reactive.Subjects;

namespace FenraLin.Database.Streams
{
    public class RealTimeBalanceStream : BaseStream
    {
        public IObservable<List<RealTimeBalance>> RealTimeBalances => _realTimeBalances;
        /// <summary>
        /// Starts with an empty list, which new subscribers receive until the first update and the
        /// latest list after that.
        /// </summary>
        private readonly BehaviorSubject<List<RealTimeBalance>> _realTimeBalances = new BehaviorSubject<List<RealTimeBalance>>(new List<RealTimeBalance>());
        private readonly RealTimeBalanceQuery _realTimeBalanceQuery;
        
        public RealTimeBalanceStream(RealmProvider realmProvider, RealTimeBalanceQuery realTimeBalanceQuery) : base(realmProvider)
        {
            _realTimeBalanceQuery = realTimeBalanceQuery;
            Initialize();
        }

        protected override void SubscribeToData(Realm realm)
        {
            realm.All<RealTimeBalance>().SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                    return;

                // True for any deletion, insertion or modification; for example, one modified
                // index with no inserts or deletes still triggers NewData.
                if (!(!changes.DeletedIndices.Any() 
                    && !changes.InsertedIndices.Any())
                    || changes.ModifiedIndices.Any())
                {
                    NewData("realTimeBalance");
                }
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }

        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // If the query or sort throws, nothing is published and observers keep the
                // previous list.
                var realTimeBalances = _realTimeBalanceQuery.All().ToList();
                var result = realTimeBalances.OrderBy(rts => rts.CustomerSpecificName);
                _realTimeBalances.OnNext(result.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
