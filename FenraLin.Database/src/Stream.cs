/*
 * Publishes the current list of one Realm object type. A change listener calls NewData on any
 * insert, delete or modification, and once more with "init"; UpdateData re-reads all entries
 * through the query object into a BehaviorSubject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using FenraLin.Database.Queries;
using System.Reactive.Subjects;
using FenraLin.Database.Extensions;

namespace FenraLin.Database
{
    public class Stream<TEntry, TQuery> : BaseStream where TEntry : RealmObject where TQuery : BaseData<TEntry>
    {
        public IObservable<List<TEntry>> DisplayTypes { get => _displayTypes; }

        private readonly TQuery _query;
        /// <summary>
        /// Starts with an empty list, so a subscriber gets a value before the first read.
        /// </summary>
        protected BehaviorSubject<List<TEntry>> _displayTypes = new BehaviorSubject<List<TEntry>>(new List<TEntry>());

        protected Stream(RealmProvider realmProvider, TQuery query) : base(realmProvider)
        {
            // Assigned before Initialize, so _query is set for any UpdateData call that follows.
            _query = query;
            Initialize();
        }

        protected override void SubscribeToData(Realm realm)
        {
            realm
                .All<TEntry>()
                .SubscribeForNotifications((sender, changes, error) =>
                {
                    // An error or a null change set publishes nothing.
                    if (error != null) { return; }
                    var changesMade = changes != null;
                    if (!changesMade) { return; }
                    var anyDeleted = changes.DeletedIndices.Any();
                    var anyInserted = changes.InsertedIndices.Any();
                    var anyModified = changes.ModifiedIndices.Any();
                    if (anyDeleted || anyInserted || anyModified)
                    {
                        NewData(nameof(TEntry));
                    }
                })
                .DisposeWith(SubscriptionDisposable);
            NewData("init");
        }

        protected override void UpdateData(Realm realm, string fromSource)
        {
            // A failing read is ignored, and the last published list stays current.
            try
            {
                var query = _query.All();
                _displayTypes.OnNext(query.ToList());
            }
            catch (Exception) { }
        }
    }
}
