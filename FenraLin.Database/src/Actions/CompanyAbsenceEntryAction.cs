/*
 * Deletes, saves and clears CompanyAbsenceEntry registrations, where entries sharing a GroupId are
 * handled as one group. Delete either collapses a group into one merged entry flagged for deletion
 * or removes a single entry by id. Save replaces a group with the given record and links the
 * record to its AbsenceType and optional Project before storing it.
 */
using System;
using System.Linq;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class CompanyAbsenceEntryAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public CompanyAbsenceEntryAction(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// A non-empty groupId takes precedence, and entryId is then ignored. If both are null or
        /// empty, nothing changes and true is returned.
        /// </summary>
        public bool Delete(string entryId, string groupId)
        {
            return _realmProvider.Update(realm =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(groupId))
                    {
                        var query = realm.All<CompanyAbsenceEntry>().Where(x => x.GroupId == groupId);
                        var mergedEntry = CompanyAbsenceEntry.MergeEntries(query.ToList());
                        // When MergeEntries returns null the group is left as it is, yet true is
                        // still returned.
                        if (mergedEntry != null)
                        {
                            // Remove registrations and save merged
                            realm.RemoveRange(query);
                            // The group's entries are removed and replaced by one merged object
                            // flagged for deletion, instead of being dropped outright.
                            mergedEntry.FlagForDelete();
                            realm.Add(mergedEntry, true);
                        }
                        return true;
                    }
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        var entry = realm.Find<CompanyAbsenceEntry>(entryId);
                        // An id that finds nothing is not an error, and the method still returns
                        // true.
                        if (entry != null) realm.Remove(entry);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "CompanyAbsenceEntry.Delete");
        }

        /// <summary>
        /// absenceCode picks the AbsenceType. A projectId of zero or below, including the default
        /// -1, skips the Project lookup and leaves record.Project unchanged.
        /// </summary>
        public bool Save(CompanyAbsenceEntry record, int absenceCode, string groupId, int projectId = -1)
        {
            if (record == null)
                return false;
            return _realmProvider.Update(realm =>
            {
                try
                {
                    // When LocalUpdate is set, group removal and flagging are skipped, and the
                    // record is stored with the flags it already has.
                    if (!LocalUpdate)
                    {
                        // With a groupId, the group's stored entries are removed and the record,
                        // flagged for update, takes their place. Without one, the record is
                        // flagged for create.
                        if (!string.IsNullOrEmpty(groupId))
                        {
                            var query = realm.All<CompanyAbsenceEntry>().Where(x => x.GroupId == groupId);
                            realm.RemoveRange(query);
                            record.FlagForUpdate();
                        }
                        else record.FlagForCreate();
                    }

                    // FirstOrDefault leaves AbsenceType null when no type has this code.
                    record.AbsenceType = realm.All<AbsenceType>().FirstOrDefault(a => a.AbsenceCode == absenceCode);
                    if (projectId > 0)
                    {
                        record.Project = realm.All<Project>().FirstOrDefault(p => p.ProjectId == projectId);
                    }
                    realm.Add(record, true);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "record.Update");
        }

        public bool RemoveAll()
        {
            return _realmProvider.Update(realm =>
            {
                try
                {
                    realm.RemoveAll<CompanyAbsenceEntry>();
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
