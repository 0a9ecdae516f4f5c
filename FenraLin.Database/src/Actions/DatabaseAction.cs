/*
 * Maintains the whole database over a RealmProvider: wiping stored data, detecting registrations
 * with pending sync actions, and setting those registrations aside so they can be written back. A
 * registration is pending when its _SyncAction is not SyncActions.None, checked across six entry
 * types. BackupModifiedAbsences fills a static in-memory backup tagged with an SSO id.
 * RestoreModifiedAbsences succeeds only for that same id and then clears the backup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using SyncActions = FenraLin.Database.Models.Enums.SyncAction;

namespace FenraLin.Database.Actions
{
    public class DatabaseAction : BaseData
    {
	    /// <summary>
	    /// Static, so one backup is shared by every DatabaseAction instance and outlives the
	    /// instance that made it. A new backup replaces the previous one.
	    /// </summary>
	    private static RegistrationsBackup _registrationsBackup; 
        private readonly RealmProvider _realmProvider;

        public DatabaseAction(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public bool Clean(bool force)
        {
	        // Unless force is true, Clean returns false without deleting anything while any
	        // registration still has a pending sync action.
	        if (!force && AnyRegistrationsMissingSynchronization()) return false;
	        return _realmProvider.Update(realm =>
            {
                try
                {
                    // Removes all objects of each listed model type; types not named here are
                    // kept.
                    realm.RemoveAll<Audit>();
                    realm.RemoveAll<User>();
                    realm.RemoveAll<AbsenceType>();
                    realm.RemoveAll<SalaryType>();
                    realm.RemoveAll<RealTimeBalance>();
                    realm.RemoveAll<VacationEntry>();
					realm.RemoveAll<SalaryEntry>();
					realm.RemoveAll<CompanyAbsenceEntry>();
					realm.RemoveAll<SickLeaveEntry>();
                    realm.RemoveAll<Project>();
                    realm.RemoveAll<ProjectAbsence>();
                    realm.RemoveAll<ProjectSalary>();
                    realm.RemoveAll<FileAttachment>();
                    realm.RemoveAll<EmployeeSalaryEntry>();
                    realm.RemoveAll<EmployeeAbsenceEntry>();
                    realm.RemoveAll<EmployeeSalaryType>();
                    realm.RemoveAll<EmployeeAbsenceType>();
                    realm.RemoveAll<ElementInput>();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
                return true;
            }, MuteProviderRequests, "Clean");
        }

        public bool AnyRegistrationsMissingSynchronization()
        {
	        // Checks the six registration types in order and returns true at the first pending
	        // entry found. An exception is printed and reported as false, the same result as
	        // finding nothing pending.
	        return _realmProvider.Readonly(realm =>
	        {
		        try
		        {
			        if (realm.All<SickLeaveEntry>().Where(entry => entry._SyncAction != (int) SyncActions.None).Any()) return true;
			        if (realm.All<VacationEntry>().Where(entry => entry._SyncAction != (int) SyncActions.None).Any()) return true;
			        if (realm.All<CompanyAbsenceEntry>().Where(entry => entry._SyncAction != (int) SyncActions.None).Any()) return true;
			        if (realm.All<SalaryEntry>().Where(entry => entry._SyncAction != (int) SyncActions.None).Any()) return true;
			        if (realm.All<EmployeeSalaryEntry>().Where(entry => entry._SyncAction != (int) SyncActions.None).Any()) return true;
			        if (realm.All<EmployeeAbsenceEntry>().Where(entry => entry._SyncAction != (int) SyncActions.None).Any()) return true;
			        return false;
		        }
		        catch (Exception e)
		        {
			        Console.WriteLine(e.Message);
			        return false;
		        }
	        }, MuteProviderRequests, "AnyRegistrationsMissingSynchronization");
        }

	    public bool BackupModifiedAbsences(string ssoId)
	    {
		    // A null or empty ssoId makes no backup and leaves any earlier one in place.
		    if (string.IsNullOrEmpty(ssoId)) return false;
		    return _realmProvider.Readonly(realm =>
		    {
			    try
			    {
				    // The old backup is replaced before the queries run, so if one throws, the
				    // stored backup holds only the lists filled before the failure.
				    _registrationsBackup = new RegistrationsBackup();
				    _registrationsBackup.SsoId = ssoId;
				    // ToList runs the Realm query first. Each result is then passed to Clone on a
				    // newly constructed object that is never added to a realm, so the backup does
				    // not hold the live objects that Clean may delete.
				    _registrationsBackup.SickLeaves = realm.All<SickLeaveEntry>().Where(e => e._SyncAction != (int) SyncActions.None).ToList()
					    .Select(e => new SickLeaveEntry().Clone(e)).ToList();
				    _registrationsBackup.Vacations = realm.All<VacationEntry>().Where(e => e._SyncAction  != (int) SyncActions.None).ToList()
					    .Select(e => new VacationEntry().Clone(e)).ToList();
				    _registrationsBackup.CompanyAbsences = realm.All<CompanyAbsenceEntry>().Where(e => e._SyncAction != (int) SyncActions.None).ToList()
					    .Select(e => new CompanyAbsenceEntry().Clone(e)).ToList();
				    _registrationsBackup.Salaries = realm.All<SalaryEntry>().Where(e => e._SyncAction != (int)SyncActions.None).ToList()
					    .Select(e => new SalaryEntry().Clone(e)).ToList();
				    _registrationsBackup.EmployeeSalaryRegs = realm.All<EmployeeSalaryEntry>().Where(e => e._SyncAction != (int)SyncActions.None).ToList()
					    .Select(e => new EmployeeSalaryEntry().Clone(e)).ToList();
				    _registrationsBackup.EmployeeAbsenceRegs = realm.All<EmployeeAbsenceEntry>().Where(e => e._SyncAction != (int)SyncActions.None).ToList()
					    .Select(e => new EmployeeAbsenceEntry().Clone(e)).ToList();
				    return true;
			    }
			    catch (Exception e)
			    {
				    Console.WriteLine(e.Message);
				    return false;
			    }
		    }, MuteProviderRequests, "BackupModifiedAbsences");
	    }
	    
	    
	    public bool RestoreModifiedAbsences(string ssoId)
	    {
		    // A missing backup compares as an empty string, so restore returns false when no
		    // backup exists or the backup belongs to a different id.
		    if ((_registrationsBackup?.SsoId ?? string.Empty) != ssoId) return false;

		    return _realmProvider.Update(realm =>
		    {
			    try
			    {
				    // Each saved entry is re-added with update set, overwriting any stored object
				    // with the same primary key.
				    foreach (var entry in _registrationsBackup.SickLeaves) realm.Add(entry, true);
				    foreach (var entry in _registrationsBackup.Vacations) realm.Add(entry, true);
				    foreach (var entry in _registrationsBackup.CompanyAbsences) realm.Add(entry, true);
				    foreach (var entry in _registrationsBackup.Salaries) realm.Add(entry, true);
				    foreach (var entry in _registrationsBackup.EmployeeSalaryRegs) realm.Add(entry, true);
				    foreach (var entry in _registrationsBackup.EmployeeAbsenceRegs) realm.Add(entry, true);
				    // The backup is cleared only after all six lists are written, so it is
				    // restored at most once. A failure leaves it in place for another attempt.
				    _registrationsBackup = null;
				    return true;
			    }
			    catch (Exception e)
			    {
				    Console.WriteLine(e.Message);
				    return false;
			    }
		    }, MuteProviderRequests, "RestoreModifiedAbsences");
	    }
	    
	    /// <summary>
	    /// Holds the copied pending registrations of each type, together with the SSO id they were
	    /// taken for.
	    /// </summary>
	    private class RegistrationsBackup
	    {
		    public string SsoId { get; set; }
		    public IEnumerable<VacationEntry> Vacations;
		    public IEnumerable<SickLeaveEntry> SickLeaves;
		    public IEnumerable<CompanyAbsenceEntry> CompanyAbsences;
		    public IEnumerable<SalaryEntry> Salaries;
		    public IEnumerable<EmployeeSalaryEntry> EmployeeSalaryRegs;
		    public IEnumerable<EmployeeAbsenceEntry> EmployeeAbsenceRegs;
	    }
    }
}
