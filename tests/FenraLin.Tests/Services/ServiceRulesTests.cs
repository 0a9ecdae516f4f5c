/*
 * Checks the rules the app's features depend on by calling its classes directly: request builders,
 * the builder that turns a server answer into a stored entry, balance factories, value converters
 * and the login page model. Resolve and Convert both make sure one shared App is started first.
 * Classes registered by App, or that depend on its setup, therefore see the same state as in the
 * running app.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using FenraLin.Converters;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using FenraLin.Database.Models.Enums;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Services;
using FenraLin.Services.Dispatcher;
using FenraLin.Services.Dispatcher.Builders;
using FenraLin.ViewModels;
using Xamarin.Forms.Platform.ConsoleHost;
using Xunit;
using ApprovalStatus = FenraLin.Database.Models.Enums.ApprovalStatus;

namespace FenraLin.Tests.Services
{
    /// <summary>
    /// The rules the jobs rest on, through the app's own classes as App registers them.
    /// </summary>
    public class ServiceRulesTests
    {
        /// <summary>
        /// Lazy runs the start-up once for all tests of the class; the platform is initialised
        /// first, then the App is built on the console platform's thread, and .Result waits for it.
        /// </summary>
        private static readonly Lazy<App> Started = new Lazy<App>(() =>
        {
            TestPlatform.Init();
            return ConsolePlatform.InvokeAsync(() => new App(new FenraLin.Android.AndroidInitializer())).Result;
        });

        private static T Resolve<T>()
        {
            // The value is discarded; reading it makes sure the App and its container exist before
            // resolving.
            _ = Started.Value;
            return App.AppContainer.Resolve<T>();
        }

        private static object Convert<TConverter>(object value) where TConverter : Xamarin.Forms.IValueConverter, new()
        {
            _ = Started.Value;
            // Converters get typeof(object) as target type, a null parameter and the invariant
            // culture.
            return new TConverter().Convert(value, typeof(object), null, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void DispatcherBuildersTurnStoredEntriesIntoRequestsAndAnswersBack()
        {
            var vacation = new VacationEntry(null, "group-1")
            {
                AbsenceType = new AbsenceType { AbsenceCode = 10, Name = "Ferie", ResourceType = ResourceType.Day },
                FromDate = new DateTimeOffset(2026, 12, 14, 0, 0, 0, TimeSpan.Zero),
                ToDate = new DateTimeOffset(2026, 12, 15, 0, 0, 0, TimeSpan.Zero),
                TimeValue = 2,
                Remark = "Jul",
                Project = new Project { ProjectNumber = "P-100" }
            };
            // The vacation spans two days with TimeValue 2; the request carries the employee id,
            // the absence code 10 as text, the project number as ProjectId and one registration of
            // duration 2.
            var request = new AbsenceActionRequest().CopyFrom(1001, vacation, new Dictionary<int, decimal>());
            Assert.Equal(1001, request.EmployeeId);
            Assert.Equal("10", request.Absence.Type.Code);
            Assert.Equal("P-100", request.Absence.ProjectId);
            Assert.Equal(2m, Assert.Single(request.Absence.Registrations).Duration);

            var salary = new SalaryEntry { SalaryId = 4100, Value = 12.5f, SalaryType = new SalaryType { Code = 4100, ResourceType = ResourceType.Amount } };
            // A salary type with ResourceType Amount gives a single element of type Units, with
            // 12.5 written as "12.5".
            var element = Assert.Single(salary.CopyFrom(7).SalaryRegistrationElements);
            Assert.Equal(SalaryRegistrationElementType.Units, Enum.Parse<SalaryRegistrationElementType>(element.SalaryRegistrationElementType));
            Assert.Equal("12.5", element.Value);
            salary.SalaryType.ResourceType = ResourceType.Undefined;
            // With ResourceType Undefined the copy throws ArgumentOutOfRangeException instead of
            // producing an element.
            Assert.Throws<ArgumentOutOfRangeException>(() => salary.CopyFrom());

            var answer = new SalaryRegistrationDTO
            {
                Id = "s-1", SalaryId = 4100, ApprovalStatus = (uint)ApproveStatusMle.Approved, ProcessedDate = DateTime.Now,
                SalaryRegistrationElements = new List<ApiSalaryRegistrationElement>
                {
                    new ApiSalaryRegistrationElement { SalaryRegistrationElementType = SalaryRegistrationElementType.Units, Value = "7.5" }
                }
            };
            // An answer marked Approved that has a ProcessedDate is stored as Processed, and the
            // Units value "7.5" becomes 7.5f.
            var stored = new SalaryRegistrationBuilder(answer).Build();
            Assert.Equal(7.5f, stored.Value);
            Assert.Equal(ApprovalStatus.Processed, stored.ApprovalStatus);
        }

        [Fact]
        public void BalancesKeepTheirUnitsAndSubBalanceKinds()
        {
            var balance = RealTimeBalanceFactory.Create(new BalanceGroup { CustomerSpecificName = "Ferie", BalanceUnit = 0, TotalRemaining = 23 });
            // The sub balance takes the unit passed as its second argument, 1, and its type from
            // the text "CurrentYear".
            var sub = RealTimeBalanceFactory.Create(new SubBalanceGroup { SubBalanceType = "CurrentYear", TotalRemaining = -1 }, 1);
            Assert.Equal(23, balance.TotalRemaining);
            Assert.Equal(SubBalanceType.CurrentYear, sub.SubBalanceType);
            Assert.Equal(1, sub.BalanceUnit);

            // Unit 0 with 1 remaining reads "dag"; unit 1 with 37 remaining reads "timer".
            Assert.Equal("dag", Convert<DayHourConverter>(new OverviewPageViewModel.RealTimeBalance { TotalRemaining = 1, BalanceUnit = 0 }));
            Assert.Equal("timer", Convert<DayHourConverter>(new OverviewPageViewModel.RealTimeBalance { TotalRemaining = 37, BalanceUnit = 1 }));
        }

        [Fact]
        public void EntriesCanBeChangedUntilApprovedAndShowTheirState()
        {
            // Each entry is a salary entry with only approval, sync status, sync action and update
            // time set, wrapped as a display entry.
            DisplayEntry Entry(ApprovalStatus approval, SyncStatus status, SyncAction action) =>
                DisplayEntry.Create(new SalaryEntry { ApprovalStatus = approval, SyncStatus = status, SyncAction = action, Updated = DateTimeOffset.Now }, DisplayAction.None);

            var pending = Entry(ApprovalStatus.Pending, SyncStatus.Success, SyncAction.None);
            var approved = Entry(ApprovalStatus.Approved, SyncStatus.Success, SyncAction.None);
            var failed = Entry(ApprovalStatus.Approved, SyncStatus.Failed, SyncAction.Create);
            var sending = Entry(ApprovalStatus.Pending, SyncStatus.None, SyncAction.Create);

            // An approved and synced entry can be neither deleted nor edited; a pending one can,
            // and so can an approved one whose sync failed.
            Assert.Equal(new object[] { true, false, true }, new[] { pending, approved, failed }.Select(Convert<EntryCanBeDeletedConverter>));
            Assert.Equal(new object[] { true, false, true }, new[] { pending, approved, failed }.Select(Convert<EntryCanBeEditedConverter>));
            Assert.Equal("Afventer godkendelse", Convert<EntryToStatusConverter>(pending));
            Assert.Equal("Godkendt", Convert<EntryToStatusConverter>(approved));
            // An entry with no sync status and a pending create shows the syncing text.
            Assert.Equal("Synkroniserer..", Convert<EntryToStatusConverter>(sending));
            // A failed sync counts as failed even when no action is pending.
            Assert.True((bool)Convert<EntryIsFailedSyncModeConverter>(Entry(ApprovalStatus.Pending, SyncStatus.Failed, SyncAction.None)));
        }

        [Fact]
        public void EmployeeInputsShowMoneyAsKronerAndUnitsAsTheyAre()
        {
            var money = new DetailApprovalPageViewModel.UserInput { Name = "Udlæg", Value = "1250.5", Type = FenraLin.Models.SalaryInputType.Buffer };
            var hours = new DetailApprovalPageViewModel.UserInput { Name = "Timer", Value = "7.5", Type = FenraLin.Models.SalaryInputType.Units };
            // Buffer inputs are shown with "kr"; Units inputs keep the stored text unchanged.
            Assert.Contains("kr", (string)Convert<EmployeeRegistrationInputConverter>(money));
            Assert.Equal("7.5", Convert<EmployeeRegistrationInputConverter>(hours));

            // An absence of several days shows their sum, however often the list is drawn.
            var entry = new EmployeeAbsenceEntry { AbsenceType = new EmployeeAbsenceType { ResourceType = ResourceType.Days } };
            entry.Elements.Add(new AbsenceRegistrationElement { Duration = 1 });
            entry.Elements.Add(new AbsenceRegistrationElement { Duration = 1.5 });
            // Elements of 1 and 1.5 days sum to 2.5, shown with the days unit.
            var absence = EmployeeAbsenceDisplayEntry.Create(entry, DisplayAction.None);
            Assert.Equal("2.5 dage", Convert<EmployeeRegistrationInputConverter>(absence));
            Assert.Equal("2.5 dage", Convert<EmployeeRegistrationInputConverter>(absence));
        }

        [Fact]
        public void LoginFieldsAreRequiredOneByOne()
        {
            var login = Resolve<LoginPageViewModel>();
            // A model resolved from the container has errors before any field is set.
            Assert.True(login.HasErrors);
            login.Cvr = "11223344";
            login.Username = "mette";
            // With company number and user name filled in, the password still has an error while
            // the company number no longer does.
            Assert.True(login.PropertyHasError(nameof(login.Password)));
            Assert.False(login.PropertyHasError(nameof(login.Cvr)));
            login.Password = "Sommer2026";
            login.PinCode = "1234";
            Assert.False(login.HasErrors);
        }
    }
}
