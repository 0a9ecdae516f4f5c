/*
 * Shows the registrations of one category picked on the approval overview and keeps that list
 * current. NavigateTo passes a Grouping under the "Grouping" key. Initialize shows the group's
 * Values at once, uses its Title as the filter and then subscribes to the registrations stream,
 * which the constructor limited to salary-account entries. Each emission is narrowed to that
 * category, and when nothing remains the page navigates back. Tapping an entry opens the approval
 * detail page modally.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using DynamicData.Binding;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Database.Streams;
using FenraLin.Helpers;
using FenraLin.Models;
using FenraLin.ViewModels.Base;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class ApprovalPageCategoryPageViewModel : PageViewModelBase
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly RegistrationsStream _employeeSalaryEntryStream;

        public Command<DisplayEntry> OpenRegistrations { get; private set; }
        private CompositeDisposable SubscriptionDisposable { get; set; }
        public Command GoBackCommand { get; private set; }
        private string groupNameFilter { get; set; }
        public ObservableCollectionExtended<DisplayEntry> EmployeeRegistrationEntries { get; private set; }

        public ApprovalPageCategoryPageViewModel(NavigationHelper navigationHelper, RegistrationsStream registrationsStream, IConnectivity connectivity) : base (connectivity)
        {
            _navigationHelper = navigationHelper;
            _employeeSalaryEntryStream = registrationsStream;
            _employeeSalaryEntryStream.InitFilters(
                null,
                null,
                DisplayType.SalaryAccount,
                false,
                null);
            _employeeSalaryEntryStream.NoChangeSets = true;
            SubscriptionDisposable = new CompositeDisposable();
            EmployeeRegistrationEntries = new ObservableCollectionExtended<DisplayEntry>();
            OpenRegistrations = new Command<DisplayEntry>(GoToDetailView);
            GoBackCommand = new Command(GoBack);
        }

        private async void GoBack()
        {
            await _navigationHelper.GoBackAsync();
        }

        private void InitStreams()
        {
            _employeeSalaryEntryStream.All.Subscribe(async modelList =>
            {
                // Emissions while the stream is still initializing are ignored, so the Values
                // loaded in Initialize stay on screen until real data arrives.
                if (_employeeSalaryEntryStream.Initializing)
                    return;

                IsBusy = true;

                // Matches TypeName against the group title, then keeps only entries that carry an
                // employee name; an entry of this category that is another DisplayEntry type is
                // dropped.
                var groupRegistrations = modelList
                    .Where(entry => entry.TypeName.Equals(groupNameFilter))
                    .OfType<DisplayEntryWithEmployeeName>().ToList();

                // An empty result means the category has no matching registrations left, so the
                // page closes instead of showing an empty list.
                if (groupRegistrations.Any() == false)
                {
                    GoBack();
                    return;
                }

                // Suspending notifications makes the whole reload reach the bound list as one
                // change instead of one per entry.
                using (EmployeeRegistrationEntries.SuspendNotifications())
                {
                    EmployeeRegistrationEntries.Load(groupRegistrations);
                }

                // IsEmpty looks at the whole emitted list, not only this category.
                IsEmpty = modelList.Any() == false;
                IsBusy = false;
            }).DisposeWith(SubscriptionDisposable);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            var grouping = (ApprovalPageViewModel.Grouping) parameters["Grouping"];
            groupNameFilter = grouping.Title;

            // Filling the list from the passed group shows entries immediately, before the stream
            // emits anything.
            EmployeeRegistrationEntries.Load(grouping.Values);
            
            base.Initialize(parameters);
            // InitStreams runs after the filter and the initial list are set, since its callback
            // reads groupNameFilter.
            InitStreams();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            if (disposing)
                SubscriptionDisposable.Dispose();
        }

        public async void GoToDetailView(DisplayEntry selectedEntry)
        {
            var parms = new NavigationParameters
            {
                { "EmployeeSalaryDisplayEntry",  selectedEntry}
            };

            await _navigationHelper.SafeNavigateAsync("DetailApprovalPage", parms, useModalNavigation:true);
        }

        public static async void NavigateTo(
            NavigationHelper _navigationHelper, 
            ApprovalPageViewModel.Grouping @group)
        {
            var parms = new NavigationParameters
            {
                { "Grouping",  @group}
            };

            await _navigationHelper.SafeNavigateAsync("ApprovalPageCategoryPage", parms, useModalNavigation:false);
        }
    }
}
