/*
 * Shows salary-account registrations grouped by their TypeName, one Grouping per category.
 * Initialize subscribes to the registrations stream, and each emission rebuilds the whole grouped
 * list. Tapping a group hands it to ApprovalPageCategoryPageViewModel.NavigateTo, whose page lists
 * that group's entries. GoBackToEmployee switches the session to the employee-with-leader login
 * type and returns to the main app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using DynamicData.Binding;
using FenraLin.Database.Models;
using FenraLin.Models;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Helpers;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class ApprovalPageViewModel : PageViewModelBase
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly RegistrationsStream _employeeSalaryEntryStream;

        public Command<Grouping> GoToGroupView { get; private set; }
        public Command GoBackToEmployee { get; private set; }

        private CompositeDisposable SubscriptionDisposable { get; set; }

        public ObservableCollectionExtended<Grouping> EmployeeSalaryGroupedByCategory { get; private set; }
        public ObservableCollectionExtended<Grouping> EmployeeAbsenceGroupedByCategory { get; private set; }

        public Session _session { get; }

        public ApprovalPageViewModel(
            NavigationHelper navigationHelper, 
            RegistrationsStream registrationsStream, 
            Session session, 
            IConnectivity connectivity) : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _employeeSalaryEntryStream = registrationsStream;
            _employeeSalaryEntryStream.InitFilters(
                null,
                null,
                DisplayType.SalaryAccount,
                false,
                null);
            _employeeSalaryEntryStream.NoChangeSets = false;
            SubscriptionDisposable = new CompositeDisposable();
            EmployeeSalaryGroupedByCategory = new ObservableCollectionExtended<Grouping>();
            EmployeeAbsenceGroupedByCategory = new ObservableCollectionExtended<Grouping>();
            GoToGroupView = new Command<Grouping>(NavigateToCategoryView);
            GoBackToEmployee = new Command(DoChangeToEmployee);
            _session = session;
        }

        private void NavigateToCategoryView(Grouping obj)
        {
            // The Grouping object itself is passed on, so the category page starts from these same
            // Values and filters later emissions by its Title.
            ApprovalPageCategoryPageViewModel.NavigateTo(_navigationHelper, obj);
        }

        private void InitStreams()
        {
            _employeeSalaryEntryStream.All.Subscribe(modelList =>
            {
                IsBusy = true;

                using (EmployeeSalaryGroupedByCategory.SuspendNotifications())
                {
                    // Example: entries with TypeNames A, B, A give two groups, A with two entries
                    // and B with one, in the order each TypeName first occurs.
                    EmployeeSalaryGroupedByCategory.Load(modelList
                        .GroupBy(entry=>entry.TypeName)
                            .Select(entry=> new Grouping(entry.ToList(), entry.Key)
                            ));
                }
                // IsEmpty reflects whether the stream emitted any entry at all.
                IsEmpty = modelList.Any() == false;
                IsBusy = false;
            }).DisposeWith(SubscriptionDisposable);
        }

        private async void DoChangeToEmployee()
        {
            // The login type is changed on the shared session before GotoMainApp receives it, so
            // GotoMainApp is given the session with its new login type.
            _session.LoginType = LoginType.EmployeeWithLeaderPrivillige;
            await _navigationHelper.GotoMainApp(_session, true);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            InitStreams();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
                SubscriptionDisposable.Dispose();
        }

        /// <summary>
        /// One category of registrations: Title is the shared TypeName, Values its entries and Type
        /// the first entry, or null when Values is empty.
        /// </summary>
        public class Grouping
        {
            public DisplayEntry Type { get; set; }
            public List<DisplayEntry> Values { get; set; }
            public string Title { get; set; }

            public Grouping(List<DisplayEntry> values, string title)
            {
                Values = values;
                Title = title;
                Type = null;

                // GroupBy never yields an empty group, so for groups built in InitStreams Type is
                // always set; it stays null only when an empty list is passed in.
                if (values.Count > 0)
                {
                    Type = values.FirstOrDefault();
                }
            }
        }
    }
}
