/*
 * Saves or removes SalaryType rows in Realm via a RealmProvider. Each method returns what
 * _realmProvider.Update reports for a lambda that is true on success and false after printing a
 * caught exception.
 */
using System;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class SalaryTypeAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public SalaryTypeAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

        protected override void Dispose(bool disposing) => base.Dispose(disposing);

        public bool Save(SalaryType record)
        {
            // A null record is refused with false before any Realm work.
            if (record == null)
                return false;

            return _realmProvider.Update(realm =>
            {
                try
                {
                    // Upserts by primary key, so saving a type again overwrites the stored copy.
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
                realm.RemoveAll<SalaryType>();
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
