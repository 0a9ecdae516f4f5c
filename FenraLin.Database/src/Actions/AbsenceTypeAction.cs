/*
 * Writes AbsenceType records through the shared RealmProvider. Save upserts one record and
 * RemoveAll deletes all AbsenceType objects. Each runs inside a provider Update call whose lambda
 * reports success as a bool.
 */
using System;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class AbsenceTypeAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public AbsenceTypeAction(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public bool Save(AbsenceType record)
        {
            // A null record returns false without starting an Update call.
            if (record == null)
                return false;
            return _realmProvider.Update(realm =>
            {
                try
                {
                    // The true argument makes Realm replace a stored object with the same primary
                    // key instead of failing on the duplicate.
                    realm.Add(record, true);
                }
                catch (Exception e)
                {
                    // Exceptions are printed and turned into a false result from the lambda
                    // instead of being thrown on.
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "Save");
        }

        public bool RemoveAll()
        {
            return _realmProvider.Update(realm =>
            {
                try
                {
                    realm.RemoveAll<AbsenceType>();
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
}
