/*
 * Writes sick-leave entries to Realm through a RealmProvider. Every method passes a lambda, which
 * returns true or prints a caught exception and returns false, to _realmProvider.Update and
 * returns its result. A group delete merges the group's rows with SickLeaveEntry.MergeEntries into
 * one row flagged for delete, while a single-entry delete removes the row outright.
 */
using System;
using System.Linq;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
	public class SickLeaveEntryAction : BaseData
	{
		private readonly RealmProvider _realmProvider;

		public SickLeaveEntryAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

		protected override void Dispose(bool disposing) => base.Dispose(disposing);

		public bool Delete(string entryId, string groupId) =>
			_realmProvider.Update(realm =>
			{
				try
				{
					// A non-empty groupId is handled first and entryId is then ignored; with both
					// empty nothing changes and true is returned.
					if (!string.IsNullOrEmpty(groupId))
					{
						var sickLeaveEntries = realm.All<SickLeaveEntry>().Where(x => x.GroupId == groupId);

						// When MergeEntries returns null, the group's rows stay and the call still
						// reports true.
						var sickLeaveEntry = SickLeaveEntry.MergeEntries(sickLeaveEntries.ToList());

                        if (sickLeaveEntry != null)
                        {
                            realm.RemoveRange(sickLeaveEntries);
                            sickLeaveEntry.FlagForDelete();
                            realm.Add(sickLeaveEntry, true);
                        }

						return true;
					}

					if (!string.IsNullOrEmpty(entryId))
					{
						var sickLeaveEntry = realm.Find<SickLeaveEntry>(entryId);
						if (sickLeaveEntry != null)
							realm.Remove(sickLeaveEntry);

						return true;
					}
				}
				catch (Exception exception)
				{
					Console.WriteLine(exception.Message);
					return false;
				}

				return true;
			}, MuteProviderRequests, "SickLeaveEntry.Delete");

		public bool Save(SickLeaveEntry record, int absenceCode, string groupId, int projectId = -1)
		{
			if (record == null)
				return false;

			return _realmProvider.Update(realm =>
			{
				try
				{
					// Outside LocalUpdate, a groupId makes the record replace the group's rows,
					// flagged for update; no groupId flags it for create.
					if (!LocalUpdate)
					{
						if (!string.IsNullOrEmpty(groupId))
						{
							var allGroupedRecords = realm.All<SickLeaveEntry>().Where(x => x.GroupId == groupId);
							realm.RemoveRange(allGroupedRecords);

							record.FlagForUpdate();
						}
						else
						{
							record.FlagForCreate();
						}
					}

					// AbsenceType is looked up by absenceCode on each save and set to null when no
					// type matches.
					record.AbsenceType = realm.All<AbsenceType>().FirstOrDefault(a => a.AbsenceCode == absenceCode);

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
				realm.RemoveAll<SickLeaveEntry>();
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
