/*
 * Saves or clears Project rows in Realm through a RealmProvider. Each method returns true on
 * success, and false for a null record or after printing a caught exception's message.
 */
using System;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class ProjectAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public ProjectAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

        protected override void Dispose(bool disposing) => base.Dispose(disposing);

        public bool Save(Project record)
        {
            if (record == null)
                return false;

            return _realmProvider.Update(realm =>
            {
                try
                {
                    // With update set to true, a Project whose primary key already exists
                    // overwrites the stored one instead of failing.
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
                // Deletes every Project; the result reports only whether the call threw.
                realm.RemoveAll<Project>();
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
