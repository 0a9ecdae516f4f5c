/*
 * Stores or clears RealTimeBalance objects in Realm through a RealmProvider. Each method returns
 * true on success, and false for a null record or when the write throws, with the exception
 * message printed to the console.
 */
using System;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class RealTimeBalanceAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public RealTimeBalanceAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

        protected override void Dispose(bool disposing) => base.Dispose(disposing);

        public bool Save(RealTimeBalance record)
        {
            if (record == null)
                return false;

            return _realmProvider.Update(realm =>
            {
                try
                {
                    // Passing true upserts: a balance whose primary key is already stored replaces
                    // the old object.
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
                // Removes all RealTimeBalance objects; a thrown exception is the only way to get
                // false.
                realm.RemoveAll<RealTimeBalance>();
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
