/*
 * Writes employee absence entries to Realm through a RealmProvider. Each method builds a lambda
 * that returns true, or prints a caught exception's message and returns false. It hands that
 * lambda, MuteProviderRequests and a label to _realmProvider.Update and returns the result. Rows
 * sharing a GroupId are handled as one unit. When LocalUpdate is false, a status change or save
 * drops the group's rows before writing a single row flagged for update.
 */
using System;
using System.Linq;
using FenraLin.Database.Models.Absence;
using FenraLin.Database.Models.Enums;
using Realms;

namespace FenraLin.Database.Actions
{
	public class EmployeeAbsenceEntryAction : BaseData
	{
		private readonly RealmProvider _realmProvider;

		public EmployeeAbsenceEntryAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

		protected override void Dispose(bool disposing) => base.Dispose(disposing);

		public bool Delete(string entryId, string groupId) =>
			_realmProvider.Update(realm =>
			{
				try
				{
					// A non-empty groupId takes precedence over entryId; with both null or empty,
					// nothing changes and true is returned.
					if (!string.IsNullOrEmpty(groupId))
					{
						var absenceEntries = realm.All<EmployeeAbsenceEntry>().Where(x => x.GroupId == groupId);
						// Any keeps First from throwing; an unknown group still yields true.
						if (absenceEntries.Any())
						{
							// An unmanaged copy of the first row is taken before RemoveRange, so it
							// survives the removal and serves as the delete marker.
							var firstEntry = absenceEntries.First();
							var absenceEntry = new EmployeeAbsenceEntry(firstEntry);
							// The marker keeps the primary key of the group's first row.
							absenceEntry.Id = firstEntry.Id;
							realm.RemoveRange(absenceEntries);
							absenceEntry.FlagForDelete();
							realm.Add(absenceEntry, true);
						}

						return true;
					}

					if (!string.IsNullOrEmpty(entryId))
					{
						// A single entry is removed outright with no delete marker; an unknown Id
						// is not an error.
						var absenceEntry = realm.Find<EmployeeAbsenceEntry>(entryId);
						if (absenceEntry != null)
							realm.Remove(absenceEntry);

						return true;
					}
				}
				catch (Exception exception)
				{
					Console.WriteLine(exception.Message);
					return false;
				}

				return true;
			}, MuteProviderRequests, "EmployeeAbsenceEntry.Delete");

		public bool ChangeStatusOfRegistration(string groupId, ApprovalStatus status, string rejectionComment = null) =>
			_realmProvider.Update(realm =>
			{
				// A missing group leaves entry null; the lookup runs inside the try below.
				try
				{
					var entry = realm.All<EmployeeAbsenceEntry>().FirstOrDefault(absenceEntry => absenceEntry.GroupId == groupId);
					var newEntry = new EmployeeAbsenceEntry(entry);
					// For a missing group, reading entry.Id throws at the latest, so the catch
					// turns it into false.
					newEntry.Id = entry.Id;
					newEntry.ChangeApprovalStatus(status);
					newEntry.RejectionComment = rejectionComment;

					// With LocalUpdate set, the group's other rows stay as they are and only the
					// row under entry.Id is overwritten, without FlagForUpdate.
					if (!LocalUpdate)
					{
						if (!string.IsNullOrEmpty(entry.GroupId))
						{
							var allGroupedRecords = realm.All<EmployeeAbsenceEntry>().Where(x => x.GroupId == entry.GroupId);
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
			}, MuteProviderRequests, $"EmployeeAbsenceEntry ({groupId}).Update");

		public bool Save(EmployeeAbsenceEntry record, int salaryTypeCode, string groupId, int projectId = -1)
		{
			if (record == null)
				return false;

			return _realmProvider.Update(realm =>
			{
				try
				{
					// With LocalUpdate false, a groupId makes the record replace every row of that
					// group, flagged for update; without one it is flagged for create.
					if (!LocalUpdate)
					{
						if (!string.IsNullOrEmpty(groupId))
						{
							var allGroupedRecords = realm.All<EmployeeAbsenceEntry>().Where(x => x.GroupId == groupId);
							realm.RemoveRange(allGroupedRecords);

							record.FlagForUpdate();
						}
						else
						{
							record.FlagForCreate();
						}
					}

					// At or below zero, as with the default -1, Project stays as set; a positive
					// id with no match sets it to null.
					if (projectId > 0)
					{
						record.Project = realm.All<Models.Project>().FirstOrDefault(p => p.ProjectId == projectId);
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
				realm.RemoveAll<EmployeeAbsenceEntry>();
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
