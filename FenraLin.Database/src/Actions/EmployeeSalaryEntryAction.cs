/*
 * Writes employee salary entries to Realm through a RealmProvider. Each method wraps its work in a
 * lambda that returns true, or prints a caught exception's message and returns false, and returns
 * what _realmProvider.Update gives back for that lambda, MuteProviderRequests and a label. Rows
 * that share a GroupId form one registration: Delete and ChangeStatusOfRegistration collapse them
 * into a copy built from the first row, and Save with a groupId replaces them with the given
 * record. The LocalUpdate flag decides whether the group's rows are dropped and the written row
 * flagged for create or update.
 */
using System;
using System.Linq;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Realms;

namespace FenraLin.Database.Actions
{
    public class EmployeeSalaryEntryAction : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public EmployeeSalaryEntryAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

        protected override void Dispose(bool disposing) => base.Dispose(disposing);

        public bool Delete(string entryId, string groupId) =>
            _realmProvider.Update(realm =>
            {
                try
                {
                    // groupId is checked first, so entryId is ignored whenever a group is given;
                    // with both empty the data stays as is and true is returned.
                    if (!string.IsNullOrEmpty(groupId))
                    {
                        var salaryEntries = realm.All<EmployeeSalaryEntry>().Where(x => x.GroupId == groupId);
                        if (salaryEntries.Any())
                        {
                            // Example: three rows with GroupId "g" become one row built from the
                            // first row and stored under its Id, flagged for delete; the copy is
                            // made before RemoveRange so it outlives the removed rows.
                            var firstEntry = salaryEntries.First();
                            var salaryEntry = new EmployeeSalaryEntry(firstEntry);
                            salaryEntry.Id = firstEntry.Id;
                            realm.RemoveRange(salaryEntries);
                            salaryEntry.FlagForDelete();
                            realm.Add(salaryEntry, true);
                        }

                        return true;
                    }

                    if (!string.IsNullOrEmpty(entryId))
                    {
                        // Removes the single row by primary key without leaving a delete marker;
                        // an unknown Id still returns true.
                        var salaryEntry = realm.Find<EmployeeSalaryEntry>(entryId);
                        if (salaryEntry != null)
                            realm.Remove(salaryEntry);

                        return true;
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.Message);
                    return false;
                }

                return true;
            }, MuteProviderRequests, "EmployeeSalaryEntry.Delete");

        public bool ChangeStatusOfRegistration(string groupId, ApprovalStatus status,
            string rejectionComment = null) =>
            _realmProvider.Update(realm =>
            {
                try
                {
                    // No matching group returns false.
                    var entry = realm.All<EmployeeSalaryEntry>().FirstOrDefault(salaryEntry => salaryEntry.GroupId == groupId);
                    if (entry == null)
                        return false;
                    // The copy, not entry itself, is written, since entry may be deleted by
                    // RemoveRange below.
                    var newEntry = new EmployeeSalaryEntry(entry);
                    newEntry.Id = entry.Id;
                    newEntry.ChangeApprovalStatus(status);
                    newEntry.RejectionComment = rejectionComment;

                    // With LocalUpdate set, other rows of the group are kept and only the row
                    // under entry.Id is overwritten with the new status, unflagged.
                    if (!LocalUpdate)
                    {
                        if (!string.IsNullOrEmpty(entry.GroupId))
                        {
                            var allGroupedRecords = realm.All<EmployeeSalaryEntry>().Where(x => x.GroupId == entry.GroupId);
                            realm.RemoveRange(allGroupedRecords);
                            newEntry.FlagForUpdate();
                        }
                    }

                    realm.Add(newEntry, true);
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.Message);
                    return false;
                }

                return true;
            }, MuteProviderRequests, $"EmployeeSalaryEntry ({groupId}).Update");

        public bool Save(EmployeeSalaryEntry record, int salaryTypeCode, string groupId, int projectId = -1)
        {
            if (record == null)
                return false;

            return _realmProvider.Update(realm =>
            {
                try
                {
                    if (!LocalUpdate)
                    {
                        // Only when LocalUpdate is false: a groupId removes every row of that
                        // group and flags the record for update; otherwise it is flagged for
                        // create.
                        if (!string.IsNullOrEmpty(groupId))
                        {
                            var allGroupedRecords = realm.All<EmployeeSalaryEntry>().Where(x => x.GroupId == groupId);
                            realm.RemoveRange(allGroupedRecords);

                            record.FlagForUpdate();
                        }
                        else
                        {
                            record.FlagForCreate();
                        }
                    }

                    // The salary type is looked up by code on each save; no match keeps the type
                    // the record holds.
                    record.SalaryType = realm.All<EmployeeSalaryType>().FirstOrDefault(a => a.Code == salaryTypeCode) ?? record.SalaryType;

                    // Project changes only for a positive projectId; an unmatched id sets it to
                    // null.
                    if (projectId > 0)
                    {
                        record.Project = realm.All<Project>().FirstOrDefault(p => p.ProjectId == projectId);
                    }

                    realm.Add(record, true);
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.Message);
                    return false;
                }

                return true;
            }, MuteProviderRequests, "record.Update");
        }

        public bool RemoveAll() => _realmProvider.Update(realm =>
        {
            try
            {
                // Deletes every salary entry directly, without flags.
                realm.RemoveAll<EmployeeSalaryEntry>();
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
