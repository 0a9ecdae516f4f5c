/*
 * Saves or clears User rows in Realm via a RealmProvider. Each method returns what
 * _realmProvider.Update reports for a lambda that is true on success and false after printing a
 * caught exception's message.
 */
using System;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class UserAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public UserAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

        protected override void Dispose(bool disposing) => base.Dispose(disposing);

        public bool Save(User record)
        {
            // A null record returns false without touching the provider.
            if (record == null)
                return false;

            return _realmProvider.Update(realm =>
            {
                try
                {
                    // Upsert: a User with an existing primary key replaces the stored one.
                    realm.Add(record, true);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }

                return true;
            }, MuteProviderRequests, "Save");
        }

        public bool RemoveAll() => _realmProvider.Update(realm =>
        {
            try
            {
                realm.RemoveAll<User>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }, MuteProviderRequests, "RemoveAll");
    }
}
