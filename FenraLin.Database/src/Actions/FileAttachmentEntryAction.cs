/*
 * Upserts a FileAttachment into Realm through _realmProvider.Update and returns the same object on
 * success, or null when the input is null or the write fails after its exception message is
 * printed.
 */
using System;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Actions
{
	public class FileAttachmentEntryAction : BaseData
	{
		private readonly RealmProvider _realmProvider;

		public FileAttachmentEntryAction(RealmProvider realmProvider) => _realmProvider = realmProvider;

		public FileAttachment Save(FileAttachment attachment)
		{
			if (attachment == null)
				return null;

			return _realmProvider.Update(realm =>
			{
				try
				{
					realm.Add(attachment, true);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
					return false;
				}

				return true;
			}, MuteProviderRequests, nameof(Save)) ? attachment : null;
		}
	}
}
