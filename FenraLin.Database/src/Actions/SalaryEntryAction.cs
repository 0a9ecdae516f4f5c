/*
 * Writes salary entries to Realm through a RealmProvider. Each method returns
 * _realmProvider.Update's result for a lambda that yields true, or false after printing a caught
 * exception. Group deletes rely on SalaryEntry.MergeEntries to turn a group's rows into one row
 * flagged for delete. Saves can replace a whole group and refresh the record's SalaryType and
 * Project links.
 */
using System;
using System.Linq;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
	public class SalaryEntryAction : BaseData
	{
		private readonly RealmProvider _realmProvider;

		/// <summary>
		/// Leaves _realmProvider null, so the other methods need an instance built with a provider.
		/// </summary>
		public SalaryEntryAction()
		{
		}

		public SalaryEntryAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

		protected override void Dispose(bool disposing) => base.Dispose(disposing);

		public bool Delete(string entryId, string groupId) =>
			_realmProvider.Update(realm =>
			{
				try
				{
					if (!string.IsNullOrEmpty(groupId))
					{
						var salaryEntries = realm.All<SalaryEntry>().Where(x => x.GroupId == groupId);

						// The query is materialized with ToList for MergeEntries; a null result
						// leaves the group untouched while still returning true.
						var entry = SalaryEntry.MergeEntries(salaryEntries.ToList());

                        if (entry != null)
                        {
                            realm.RemoveRange(salaryEntries);
                            entry.FlagForDelete();
                            realm.Add(entry, true);
                        }

						return true;
					}

					if (!string.IsNullOrEmpty(entryId))
					{
						var salaryEntry = realm.Find<SalaryEntry>(entryId);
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
			}, MuteProviderRequests, "SalaryEntry.Delete");

		public bool Save(SalaryEntry record, string groupId = null, int projectId = -1)
		{
			if (record == null)
				return false;

			return _realmProvider.Update(realm =>
			{
				try
				{
					// With LocalUpdate false, a groupId replaces that group's rows and flags the
					// record for update; otherwise the record is flagged for create.
					if (!LocalUpdate)
					{
						if (!string.IsNullOrEmpty(groupId))
						{
							var allGroupedRecords = realm.All<SalaryEntry>().Where(x => x.GroupId == groupId);
							realm.RemoveRange(allGroupedRecords);

							record.FlagForUpdate();
						}
						else
						{
							record.FlagForCreate();
						}
					}

					// SalaryType is re-read on each save by matching Code to record.SalaryId; no
					// match sets it to null.
					record.SalaryType = realm.All<SalaryType>().FirstOrDefault(a => a.Code == record.SalaryId);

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
				realm.RemoveAll<SalaryEntry>();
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
