/*
 * Removes, saves and clears local vacation entries, each inside a callback passed to the realm
 * provider's Update along with MuteProviderRequests and a label, and the callback's boolean
 * becomes the method's result. Delete and Save treat a non-empty group id as the set of entries
 * sharing GroupId. Save also links the record's absence type and project before storing it.
 */
using System;
using System.Linq;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
    public class VacationEntryAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public VacationEntryAction(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// A non-empty group id takes precedence, so entryId is then ignored. If both are empty,
        /// the method returns true and changes nothing. Any exception inside the callback prints
        /// its message and returns false.
        /// </summary>
        public bool Delete(string entryId, string groupId)
        {
            return _realmProvider.Update(x =>
            {
                try
                {
                    // check for group guid
                    if (!string.IsNullOrEmpty(groupId))
                    {
                        var entries = x.All<VacationEntry>().Where(entry => entry.GroupId == groupId);
                        // The merge runs before RemoveRange because that call deletes the very
                        // objects this query yields. A null merge leaves the group untouched but
                        // still reports true.
                        var group = VacationEntry.MergeEntries(entries.ToList());

                        if (group != null)
                        {
                            x.RemoveRange(entries);
                            group.FlagForDelete();

                            // Add with update set to true upserts, replacing a stored object that
                            // has the same primary key.
                            x.Add(group, true);
                        }

                        return true;
                    }

                    // check on local realm for DB copy
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        var element = x.Find<VacationEntry>(entryId);

                        // remove local copy
                        if (element != null)
                            x.Remove(element);

                        return true;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }

            }, MuteProviderRequests, "VacationEntry.Delete");
        }

        /// <summary>
        /// A null record returns false before the provider is touched. When LocalUpdate is set, the
        /// record's flags and the group's local entries are left as they are.
        /// </summary>
        public bool Save(VacationEntry record, int absenceCode, string groupId, int projectId = -1)
        {
            if(record == null)
                return false;

            return _realmProvider.Update(x =>
            {
                try
                {
                    if (!LocalUpdate)
                    {
                        if (!string.IsNullOrEmpty(groupId))
                        {
                            var localElements = x.All<VacationEntry>().Where(vacation => vacation.GroupId == groupId);
                            x.RemoveRange(localElements);

                            record.FlagForUpdate();
                        }
                        else
                            record.FlagForCreate();
                    }

                    // If no absence type matches the code, AbsenceType is set to null.
                    var absenceType = x.All<AbsenceType>().FirstOrDefault(a => a.AbsenceCode == absenceCode);

                    record.AbsenceType = absenceType;

                    // The default of -1, or any value of zero or below, keeps the record's current
                    // project.
                    if (projectId > 0)
                    {
                        record.Project = x.All<Project>().FirstOrDefault(p => p.ProjectId == projectId);
                    }

                    x.Add(record, true);

                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }

            }, MuteProviderRequests, "record.Update");
        }


        /// <summary>
        /// Deletes every VacationEntry and returns true unless an exception is caught.
        /// </summary>
        public bool RemoveAll() => _realmProvider.Update(x =>
        {
            try
            {
                x.RemoveAll<VacationEntry>();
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
