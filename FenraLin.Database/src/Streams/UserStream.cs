/*
 * Publishes the current list of users as an observable. A Realm notification on User calls NewData
 * with "user" when rows change, and "init" is requested once after subscribing. UpdateData reloads
 * every user through the query and pushes the list into a BehaviorSubject that starts empty.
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
    public class UserStream : BaseStream
    {
        readonly UserQuery _userQuery;

        public UserStream(RealmProvider realmProvider, UserQuery userQuery) : base(realmProvider)
        {
            _userQuery = userQuery;
            Initialize();
        }

        private readonly BehaviorSubject<List<User>> _users = new BehaviorSubject<List<User>>(new List<User>());
        public IObservable<List<User>> Users => _users;

        protected override void SubscribeToData(Realm realm)
        {
            // The notification token is registered with SubscriptionDisposable, so the watch ends
            // when that is disposed.
            realm.All<User>().SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null) return;

                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() || changes.ModifiedIndices.Any())
                {
                    NewData("user");
                }
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }


        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // Users come from AllUsers rather than All; each update publishes a new list
                // snapshot, not the live query.
                var query = _userQuery.AllUsers();
                _users.OnNext(query.ToList());
            }
            catch (Exception) { /* ignored */ }
        }
    }
}
