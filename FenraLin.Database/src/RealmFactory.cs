/*
 * Opens the app's encrypted Realm database. CreateConfig builds a configuration from a fixed model
 * list and schema version, and GetEncryptionKey supplies a 64-byte key. That key is read from
 * SecureStorage or Preferences, or is generated and stored when neither holds one. The async key
 * helpers are run synchronously through AsyncContext.Run. GetRealm then opens the file, and if
 * that fails it deletes the file and opens a fresh one, so a failed open costs the stored data.
 */
using Nito.AsyncEx;
using Realms;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Essentials;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;

namespace FenraLin.Database
{
    public static class RealmFactory
    {
		private static readonly string Keyname = "myvismarealmkey";
		/// <summary>
		/// Realm compares this number with the one stored in the file. Changing a class listed
		/// below without raising it makes GetInstance throw, and GetRealm then deletes the
		/// database.
		/// </summary>
		public static readonly UInt64 CommonRealmSchemaVersion = 26;

		/// <summary>
		/// Builds a new array on every read. Only these classes form the schema, so a model class
		/// left out cannot be stored in this realm.
		/// </summary>
		private static Type[] GetCommonObjectClasses =>
			new []
			{
				typeof(Audit),
				typeof(User),
				typeof(RealTimeBalance), typeof(RealTimeSubBalance), typeof(RealTimeSetupSubCategory),
				typeof(AbsenceType),
				typeof(VacationEntry), typeof(SickLeaveEntry), typeof(SalaryEntry),
				typeof(SalaryType), typeof(EmployeeSalaryEntry), typeof(ElementInput), typeof(EmployeeSalaryType),
				typeof(EmployeeAbsenceEntry), typeof(AbsenceRegistrationElement), typeof(EmployeeAbsenceType), typeof(SalaryRegistrationElement),
				typeof(CompanyAbsenceEntry), typeof(FileAttachment), typeof(Project), typeof(ProjectAbsence), typeof(ProjectSalary)
			};

		private static byte[] GetEncryptionKey()
		{
			// Blocks the calling thread until the async lookup finishes. An exception from the
			// lookup propagates out through CreateConfig and GetRealm.
			string key = AsyncContext.Run(() => TryGetEncryptionKey());
			// When no key is stored, a new one is generated. If it could not be kept in either
			// store, the result is null and CreateConfig leaves the configuration unencrypted.
			return key != null ? Convert.FromBase64String(key) : AsyncContext.Run(() => GenerateEncryptionKey());
		}

		private static async Task<byte[]> GenerateEncryptionKey()
		{
			// Realm requires a 64-byte key. As Base64 it becomes 88 characters: 21 full three-byte
			// groups plus one leftover byte, padded to 22 four-character groups.
			byte[] key = new byte[64];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(key);
			string keyAsString = Convert.ToBase64String(key);
			try
			{
				await SecureStorage.SetAsync(Keyname, keyAsString);

				// The key is read back because an empty result means SecureStorage did not keep
				// it. It then goes to Preferences, and null is returned only if Preferences did
				// not keep it either.
				string checkKeyString = await SecureStorage.GetAsync(Keyname);
				if (string.IsNullOrEmpty(checkKeyString))
				{
					Preferences.Set(Keyname, keyAsString);
					if (!Preferences.ContainsKey(Keyname))
						return null;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Problem saving realm key in secure storage: " + ex.Message);
				// Same Preferences fallback when SecureStorage throws. The exception is rethrown
				// only if that fallback also failed.
				Preferences.Set(Keyname, keyAsString);
				if (!Preferences.ContainsKey(Keyname))
					throw;
			}

			return key;
		}

		private static async Task<string> TryGetEncryptionKey()
		{
			try
			{
				// SecureStorage is checked first and Preferences only when it yields nothing,
				// matching the order GenerateEncryptionKey stores in.
				string key = await SecureStorage.GetAsync(Keyname);
				if (string.IsNullOrEmpty(key))
				{
					if (Preferences.ContainsKey(Keyname))
						key = Preferences.Get(Keyname, string.Empty);
				}
				if (string.IsNullOrEmpty(key))
				{
					DeleteEncryptionKey();
					return null;
				}
				return key;
			}
			catch (Exception ex)
			{
				Console.WriteLine("Problem accessing realm key in secure storage: " + ex.Message);
				// Rethrown rather than returned as null, so a storage failure is not treated as a
				// missing key, which would lead to a freshly generated key.
				throw;
			}
		}

		private static void DeleteEncryptionKey()
		{
			if (Preferences.ContainsKey(Keyname))
				Preferences.Remove(Keyname);

			try
			{
				SecureStorage.Remove(Keyname);
			}
			catch { }
		}

		private static RealmConfiguration CreateConfig(string optionalPath)
        {
			// The name embeds optionalPath: "abc" gives "safedata_abc.realm" and the default empty
			// string gives "safedata_.realm", so each distinct value opens a separate file.
			var config = new RealmConfiguration(string.Format("safedata_{0}.{1}", optionalPath, "realm"))
			{
				ObjectClasses = GetCommonObjectClasses,
				SchemaVersion = CommonRealmSchemaVersion,
			};
			byte[] key = null;

			key = GetEncryptionKey();
			if(key != null)
				config.EncryptionKey = key;
			return config;
		}

        public static Realms.Realm GetRealm(string optionalPath = "")
		{
			var config = CreateConfig(optionalPath);

			var realm = InitRealm(config);
			if (realm != null)
				return realm;
			// The same configuration is used to delete the file and retry once. A second failure
			// returns null to the caller.
			Realms.Realm.DeleteRealm(config);
			return InitRealm(config);
		}

		private static Realm InitRealm(RealmConfiguration config)
		{
			Realm realm = null;
			try
			{
				// Exceptions are logged and turned into null so GetRealm can choose to delete and
				// retry.
				realm = Realms.Realm.GetInstance(config);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Problem creating realm instance: " + ex.Message);
			}
			return realm;
		}

	}
}
