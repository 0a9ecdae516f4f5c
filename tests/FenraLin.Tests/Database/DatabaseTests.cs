using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FenraLin.Database;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using Xamarin.Essentials;
using Xunit;

namespace FenraLin.Tests.Database
{
    /// <summary>
    /// The database part as the app uses it: its actions write, its queries and streams read. Each
    /// test gets an app data folder of its own; its new encryption key cannot open the database
    /// of an earlier test, so RealmFactory starts an empty one.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A fixed date keeps every saved entry and every assertion independent of the day the
        /// tests run; later steps add whole days to it, such as AddDays(7) and AddDays(8) for the
        /// two days of the "week" group.
        /// </summary>
        private static readonly DateTimeOffset Monday = new DateTimeOffset(2024, 3, 4, 0, 0, 0, TimeSpan.Zero);
        /// <summary>
        /// A new GUID in "N" form gives each test instance a folder name that no other instance
        /// shares.
        /// </summary>
        private readonly string _appData = Path.Combine(Path.GetTempPath(), "fenralin-db-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the instance is built, before the constructor changes it, so Dispose can put
        /// the host's folder back for whatever runs next.
        /// </summary>
        private readonly string _previousAppData = StandInHost.AppDataDirectory;
        private readonly RealmProvider _provider;

        public DatabaseTests()
        {
            // Switched before the RealmProvider is created, so the provider opens in this test's
            // folder rather than the previous one.
            StandInHost.AppDataDirectory = _appData;
            _provider = new RealmProvider();
            // A provider that failed to connect fails the test here, before any action or query
            // runs against it.
            Assert.True(_provider.IsConnected);
        }

        public void Dispose()
        {
            // The provider is closed before the folder is removed, and the earlier host folder is
            // restored in between.
            _provider.Dispose();
            StandInHost.AppDataDirectory = _previousAppData;
            // Deletes the folder recursively, including the database files the test created.
            Directory.Delete(_appData, true);
        }

        [Fact]
        public void EachEntryKindIsSavedAndReadBackWithItsTypeAndProject()
        {
            // Absence codes 1, 2 and 5, salary type 9000, project 7 and employee salary type 300
            // all come from this call; each save below refers to one of them.
            SaveTypesAndProject();
            var auditQuery = new AuditQuery(_provider);
            // The audit action gets the same query instance that is used afterwards to read the
            // audits.
            var auditAction = new AuditAction(_provider, auditQuery);

            // The trailing 7 is the project id: the read-back below finds project "Bro", the
            // project saved with id 7, on this entry.
            Assert.True(new VacationEntryAction(_provider).Save(new VacationEntry { FromDate = Monday, ToDate = Monday, TimeValue = 1 }, 1, null, 7));
            Assert.True(new SickLeaveEntryAction(_provider).Save(new SickLeaveEntry { FromDate = Monday, ToDate = Monday.AddDays(2), TimeValue = 3 }, 2, null));
            Assert.True(new CompanyAbsenceEntryAction(_provider).Save(new CompanyAbsenceEntry { FromDate = Monday, ToDate = Monday, TimeValue = 0.5f }, 5, null));
            // SalaryId 9000 matches the salary type seeded earlier, whose name the read-back
            // asserts; the project passed as 7 comes back with number "P-7".
            Assert.True(new SalaryEntryAction(_provider).Save(new SalaryEntry { SalaryId = 9000, Value = 12.5f, Name = "Tur", FromDate = Monday, ToDate = Monday }, null, 7));
            var employeeSalary = new EmployeeSalaryEntry { GroupId = "leader-1", FirstName = "Ann", StartDate = Monday };
            employeeSalary.Elements.Add(new SalaryRegistrationElement { Value = "3", Description = "timer" });
            // Code 300 matches the employee salary type written directly to the Realm, which the
            // read-back finds as its SalaryType; the element added to the entry is stored with it.
            Assert.True(new EmployeeSalaryEntryAction(_provider).Save(employeeSalary, 300, null));
            Assert.True(auditAction.Save(new Audit { AuditType = AuditType.SyncError, Description = "post failed" }));

            // Assert.Single checks that there is exactly one vacation and returns it; comparing
            // tuples lets one assertion report every field that differs.
            var vacation = Assert.Single(new VacationEntryQuery(_provider).All());
            Assert.Equal(("Ferie", "Bro", SyncAction.Create), (vacation.AbsenceType.Name, vacation.Project.Name, vacation.SyncAction));
            var sickLeave = Assert.Single(new SickLeaveEntryQuery(_provider).All());
            // Sick leave keeps its three-day span: ToDate is Monday plus two days and TimeValue
            // stays 3.
            Assert.Equal((2, 3f, Monday.AddDays(2)), (sickLeave.AbsenceType.AbsenceCode, sickLeave.TimeValue, sickLeave.ToDate));
            var companyAbsence = Assert.Single(new CompanyAbsenceEntryQuery(_provider).All());
            // A company absence saved without an approval status reads back as Pending.
            Assert.Equal((5, 0.5f, ApprovalStatus.Pending), (companyAbsence.AbsenceType.AbsenceCode, companyAbsence.TimeValue, companyAbsence.ApprovalStatus));
            var salary = Assert.Single(new SalaryEntryQuery(_provider).All());
            Assert.Equal(("Kørsel", 12.5f, "P-7"), (salary.SalaryType.Name, salary.Value, salary.Project.ProjectNumber));

            var storedSalary = Assert.Single(new EmployeeSalaryEntryQuery(_provider).All());
            // IsManaged shows the query returns an object held by the Realm rather than a detached
            // one, so its Elements are read from the database.
            Assert.True(storedSalary.IsManaged);
            Assert.Equal(("Ann", 300, SyncAction.Create), (storedSalary.FirstName, storedSalary.SalaryType.Code, storedSalary.SyncAction));
            Assert.Equal("3", Assert.Single(storedSalary.Elements).Value);

            Assert.Equal("post failed", Assert.Single(auditQuery.AllNotHandledSyncFailed()).Description);
            // After marking unhandled sync audits handled, the same query returns none.
            Assert.True(auditAction.SetAllUnhandledSyncAsHandled());
            Assert.Empty(auditQuery.AllNotHandledSyncFailed());
        }

        [Fact]
        public void ChangesMarkEntriesForSyncAsTheConvertersReadThem()
        {
            SaveTypesAndProject();
            var vacationAction = new VacationEntryAction(_provider);
            var vacationQuery = new VacationEntryQuery(_provider);

            // A new registration is pending creation.
            vacationAction.Save(new VacationEntry { FromDate = Monday, ToDate = Monday, TimeValue = 1 }, 1, null);
            // Registrations builds a fresh stream with the default filters, so this is what the
            // full list shows right after the save.
            Assert.Equal(SyncAction.Create, Assert.Single(Registrations()).SyncAction);

            // A failed post, recorded as the dispatcher does, leaves it failed with nothing pending.
            _provider.Update(realm =>
            {
                // The change is made inside the provider's Update delegate; the assertion below
                // shows that setting Failed also clears the pending SyncAction to None.
                vacationQuery.All().Single().SetSyncStatus(SyncStatus.Failed, "afvist");
                return true;
            }, true);
            // onlyFailed limits the list to failed registrations, and the single one there carries
            // the message passed to SetSyncStatus.
            var failed = Assert.Single(Registrations(onlyFailed: true));
            Assert.Equal((SyncStatus.Failed, SyncAction.None, "afvist"), (failed.SyncStatus, failed.SyncAction, failed.SyncFailureMessage));

            // Deleting a group of two synchronised days leaves one merged row marked for deletion,
            // which the lists no longer show.
            vacationAction.LocalUpdate = true;
            // Two one-day entries share group "week", each with TimeValue 1, so the merged marker
            // checked below has 1 + 1 = 2.
            foreach (var day in new[] { Monday.AddDays(7), Monday.AddDays(8) })
                vacationAction.Save(new VacationEntry(null, "week") { FromDate = day, ToDate = day, TimeValue = 1, SyncStatus = SyncStatus.Success }, 1, "week");
            vacationAction.LocalUpdate = false;
            // LocalUpdate is cleared before Delete; the assertions that follow show that this
            // delete leaves a marker with SyncAction.Delete and SyncStatus None.
            Assert.True(vacationAction.Delete(null, "week"));
            // All() leaves the deleted group out, while AllByGroupId still returns its single
            // marker row.
            Assert.DoesNotContain(vacationQuery.All(), e => e.GroupId == "week");
            var marker = Assert.Single(vacationQuery.AllByGroupId("week"));
            Assert.Equal((SyncAction.Delete, SyncStatus.None, 2f), (marker.SyncAction, marker.SyncStatus, marker.TimeValue));
            // Filtering the registration list by group id still finds the marker, with its pending
            // delete.
            Assert.Equal(SyncAction.Delete, Assert.Single(Registrations(groupId: "week")).SyncAction);

            // A leader's approval replaces the employee's registration with one pending update.
            var employeeAction = new EmployeeSalaryEntryAction(_provider);
            var registration = new EmployeeSalaryEntry(null, "emp-1") { FirstName = "Bo" };
            registration.Elements.Add(new SalaryRegistrationElement { Value = "7" });
            employeeAction.LocalUpdate = true;
            // Saved under LocalUpdate with group "emp-1", the id that ChangeStatusOfRegistration
            // then looks up.
            employeeAction.Save(registration, 300, "emp-1");
            employeeAction.LocalUpdate = false;
            Assert.True(employeeAction.ChangeStatusOfRegistration("emp-1", ApprovalStatus.Approved));
            // The EmployeeRegistrations filter yields an EmployeeSalaryDisplayEntry, whose
            // approval, sync action, name and elements all come from the stored registration.
            var approved = Assert.IsType<EmployeeSalaryDisplayEntry>(Assert.Single(Registrations(DisplayType.EmployeeRegistrations)));
            Assert.Equal((ApprovalStatus.Approved, SyncAction.Update, "Bo"), (approved.ApprovalStatus, approved.SyncAction, approved.FirstName));
            Assert.Equal("7", Assert.Single(approved.Elements).Value);
        }

        [Fact]
        public void StreamsPublishAfterAWrite()
        {
            // Without a SynchronizationContext the streams hear of a write before it returns.
            SynchronizationContext.SetSynchronizationContext(null);
            // Connecting again keeps those who listen for requests.
            var requests = new List<string>();
            // The list collects each request the provider publishes; it is only checked for being
            // non-empty after the seeding saves.
            _provider.RequestListener.Subscribe(requests.Add);
            Assert.True(_provider.Init(""));
            // The seeding saves run after the reconnect, so any request they cause reaches a
            // subscriber that was registered before Init.
            SaveTypesAndProject();
            Assert.NotEmpty(requests);
            var vacations = new List<List<VacationEntry>>();
            new VacationEntryStream(_provider, new VacationEntryQuery(_provider)).VacationEntries.Subscribe(vacations.Add);
            var changes = new List<DisplayEntry>();
            var registrations = RegistrationsStream();
            registrations.Change.Subscribe(changes.Add);

            new VacationEntryAction(_provider).Save(new VacationEntry { FromDate = Monday, ToDate = Monday, TimeValue = 1 }, 1, null);

            // The first list is the state at subscription, before the save; the last is the state
            // after it, holding the one-day vacation.
            Assert.Empty(vacations.First());
            Assert.Equal(1f, Assert.Single(vacations.Last()).TimeValue);
            var change = changes.Last();
            // The change names its type by the absence type's name from the seeding, not by its
            // code.
            Assert.Equal((DisplayAction.Create, DisplayType.Vacation, "Ferie"), (change.ChangeAction, change.Type, change.TypeName));

            // A file fetched through a Realm of its own, as the dispatcher does, reaches the
            // attachment stream on the provider's Realm.
            var attachments = new List<List<FileAttachment>>();
            new AttachmentStream(_provider, new AttachmentQuery(_provider)).Attachments.Subscribe(attachments.Add);
            // A second Realm from RealmFactory writes the attachment and commits, and the last
            // list that the provider's attachment stream publishes holds the new file.
            using (var realm = RealmFactory.GetRealm())
            using (var transaction = realm.BeginWrite())
            {
                realm.Add(new FileAttachment { Id = 41, FileName = "kvittering.pdf", FileData = new byte[] { 1, 2 } }, true);
                transaction.Commit();
            }
            Assert.Equal("kvittering.pdf", Assert.Single(attachments.Last()).FileName);
        }

        [Fact]
        public void CleanKeepsUnsentRegistrationsUnlessForced()
        {
            SaveTypesAndProject();
            var databaseAction = new DatabaseAction(_provider);
            var vacationAction = new VacationEntryAction(_provider);
            vacationAction.Save(new VacationEntry { FromDate = Monday, ToDate = Monday, TimeValue = 1 }, 1, null);

            // With an unsent registration in the database, Clean(false) returns false and removes
            // nothing, as the next line confirms.
            Assert.False(databaseAction.Clean(false));
            Assert.Single(new VacationEntryQuery(_provider).All());

            // Clean(true) empties the registrations together with the absence types and projects
            // the test seeded.
            Assert.True(databaseAction.Clean(true));
            Assert.Empty(new VacationEntryQuery(_provider).All());
            Assert.Empty(new AbsenceTypeQuery(_provider).All());
            Assert.Empty(new ProjectQuery(_provider).AllProjects());

            vacationAction.LocalUpdate = true;
            // This entry is saved under LocalUpdate with SyncStatus.Success, so nothing is
            // pending, and Clean(false) now succeeds and removes it.
            vacationAction.Save(new VacationEntry { FromDate = Monday, ToDate = Monday, SyncStatus = SyncStatus.Success }, 1, null);
            Assert.True(databaseAction.Clean(false));
            Assert.Empty(new VacationEntryQuery(_provider).All());
        }

        [Fact]
        public void MockDataProviderPopulatesTheDatabase()
        {
            var databaseAction = new DatabaseAction(_provider);
            // Every action the mock provider writes through shares this test's provider; the using
            // block disposes the mock once Populate has returned.
            using (var mock = new MockDataProvider(
                new UserAction(_provider), new RealTimeBalanceAction(_provider), new VacationEntryAction(_provider),
                new SickLeaveEntryAction(_provider), new CompanyAbsenceEntryAction(_provider), new AbsenceTypeAction(_provider),
                new SalaryTypeAction(_provider), new SalaryEntryAction(_provider), new EmployeeSalaryEntryAction(_provider),
                new AuditAction(_provider, new AuditQuery(_provider)), databaseAction, new ProjectAction(_provider)))
            {
                mock.Populate();
            }

            Assert.NotEmpty(new UserQuery(_provider).AllUsers());
            Assert.NotEmpty(new RealTimeBalanceQuery(_provider).All());
            Assert.NotEmpty(new VacationEntryQuery(_provider).All());
            Assert.NotEmpty(new SickLeaveEntryQuery(_provider).All());
            Assert.NotEmpty(new CompanyAbsenceEntryQuery(_provider).All());
            Assert.NotEmpty(new SalaryEntryQuery(_provider).All());
            Assert.NotEmpty(new ProjectQuery(_provider).AllProjects());
            var employeeSalaries = new EmployeeSalaryEntryQuery(_provider).All().ToList();
            // The sample data holds 25 employee salary entries of 15 elements each, and these
            // counts pin that shape.
            Assert.Equal(25, employeeSalaries.Count);
            Assert.All(employeeSalaries, e => Assert.Equal(15, e.Elements.Count));
            // The leaders' approval groups are named by the salary type the sample entries carry.
            Assert.All(employeeSalaries, e => Assert.NotNull(e.SalaryType?.Name));
        }

        private void SaveTypesAndProject()
        {
            var absenceTypes = new AbsenceTypeAction(_provider);
            // Codes 1, 2 and 5 are the absence codes that the tests pass when saving vacation,
            // sick leave and company absence.
            absenceTypes.Save(new AbsenceType { AbsenceCode = 1, Name = "Ferie", Group = AbsenceGroup.Vacation, ResourceType = ResourceType.Day });
            absenceTypes.Save(new AbsenceType { AbsenceCode = 2, Name = "Sygdom", Group = AbsenceGroup.Sickness, ResourceType = ResourceType.Day });
            absenceTypes.Save(new AbsenceType { AbsenceCode = 5, Name = "Lukkedag", Group = AbsenceGroup.CompanyAbsence, ResourceType = ResourceType.Day });
            // Code 9000 is the SalaryId the salary entry in the first test uses.
            new SalaryTypeAction(_provider).Save(new SalaryType { Code = 9000, Name = "Kørsel", ResourceType = ResourceType.Kilometers });
            new ProjectAction(_provider).Save(new Project { ProjectId = 7, Name = "Bro", ProjectNumber = "P-7" });
            // Leader types come with the leader pull, which writes them straight to the Realm.
            _provider.Update(realm =>
            {
                // Code 300 is the salary type code passed to EmployeeSalaryEntryAction.Save.
                realm.Add(new EmployeeSalaryType { Code = 300, Name = "Timer", ResourceType = ResourceType.Hour });
                return true;
            }, true);
        }

        private RegistrationsStream RegistrationsStream()
        {
            // Each call returns a new stream over all six registration queries on the shared
            // provider.
            return new RegistrationsStream(_provider, new SickLeaveEntryQuery(_provider), new VacationEntryQuery(_provider),
                new CompanyAbsenceEntryQuery(_provider), new SalaryEntryQuery(_provider),
                new EmployeeSalaryEntryQuery(_provider), new EmployeeAbsenceEntryQuery(_provider));
        }

        /// <summary>
        /// The registrations a page with these filters shows.
        /// </summary>
        private List<DisplayEntry> Registrations(DisplayType displayType = DisplayType.All, bool onlyFailed = false, string groupId = null)
        {
            // The stream is disposed as the method returns, after its list has been taken.
            using (var stream = RegistrationsStream())
            {
                stream.InitFilters(null, groupId, displayType, onlyFailed);
                List<DisplayEntry> shown = null;
                // The result is whatever All publishes during Subscribe; if it published nothing
                // synchronously, the method would return null.
                stream.All.Subscribe(list => shown = list);
                return shown;
            }
        }
    }
}
