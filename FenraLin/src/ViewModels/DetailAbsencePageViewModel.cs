/*
 * Shows one sick-leave, vacation or company-absence registration and keeps it up to date.
 * ShowDetail navigates here with the entry under the "DisplayEntry" key. Initialize filters the
 * registrations stream to that entry's Id, GroupId and Type and subscribes, so each emission
 * replaces Entry and recomputes ShowProject and ShowButtons, or closes the page when the entry no
 * longer exists. Update hands the entry to the edit page. Delete asks for confirmation, stops the
 * subscription, deletes through the action for the entry's type and goes back.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DynamicData.Binding;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.ViewModels.Base;
using FenraLin.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class DetailAbsencePageViewModel : PageViewModelBase
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly VacationEntryAction _vacationEntryAction;
        private readonly SickLeaveEntryAction _sickLeaveEntryAction;
        private readonly CompanyAbsenceEntryAction _companyAbsenceEntryAction;
        private readonly RegistrationsStream _registrationsStream;
        private readonly ITranslationProvider _translationProvider;
        private CompositeDisposable SubscriptionDisposable { get; set; }

        public ICommand UpdateCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        public DetailAbsencePageViewModel(
            NavigationHelper navigationHelper,
            VacationEntryAction vacationEntryAction,
            SickLeaveEntryAction sickLeaveEntryAction,
            CompanyAbsenceEntryAction companyAbsenceEntryAction,
            RegistrationsStream registrationsStream,
            ITranslationProvider translationProvider,
            IConnectivity connectivity) : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _vacationEntryAction = vacationEntryAction;
            _sickLeaveEntryAction = sickLeaveEntryAction;
            _companyAbsenceEntryAction = companyAbsenceEntryAction;
            _registrationsStream = registrationsStream;
            _translationProvider = translationProvider;
            
            UpdateCommand = new DelegateCommand(OnUpdate);
            DeleteCommand = new DelegateCommand(OnDelete);

            SubscriptionDisposable = new CompositeDisposable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            SubscriptionDisposable?.Dispose();

            base.Dispose(disposing);
        }

        public async void OnUpdate()
        {
            // The current Entry, as last refreshed by the stream subscription, is what the edit
            // page receives.
            await EditAbsencePageViewModel.Update(_navigationHelper, Entry);
        }

        /// <summary>
        /// Starts signalled; OnDelete takes it without waiting, so repeated taps while the
        /// confirmation dialog is open are ignored.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);

        public async void OnDelete()
        {
            if (_signal.WaitOne(0) == false)
                return;

            var alertTitle = _translationProvider.TokenToText("DetailPage.Alert.Delete.Title", "Advarsel");
            var alertMessage = _translationProvider.TokenToText("DetailPage.Alert.Delete.Message", "Du er ved at slette din registrering. Ønsker du at fortsætte?");
            var alertYes = _translationProvider.TokenToText("System.Yes", "Ja");
            var alertNo = _translationProvider.TokenToText("System.No", "Nej");
            if (await Application.Current.MainPage.DisplayAlert(alertTitle, alertMessage, alertYes, alertNo))
            {
                // Deleting the rows also makes the registrations stream emit an empty list, so the
                // subscriptions are ended first to keep the subscription from navigating back again.
                SubscriptionDisposable.Clear();
                // Types other than the three absence kinds delete nothing, but the page still goes
                // back.
                switch (Entry.Type)
                {
                    case DisplayType.SickLeave:
                        _sickLeaveEntryAction.Delete(Entry.Id, Entry.GroupId);
                        break;
                    case DisplayType.Vacation:
                        _vacationEntryAction.Delete(Entry.Id, Entry.GroupId);
                        break;
                    case DisplayType.CompanyAbsence:
                        _companyAbsenceEntryAction.Delete(Entry.Id, Entry.GroupId);
                        break;
                }

                GoBack();
            }

            // Released whether or not the user confirmed, so a cancelled dialog does not block
            // later deletes.
            _signal.Set();
        }
        

        private bool _showProject;
        public bool ShowProject { get => _showProject; set => SetProperty<bool>(ref _showProject, value); }
        private bool _showButtons;
        public bool ShowButtons { get => _showButtons; set => SetProperty<bool>(ref _showButtons, value); }
        private DisplayEntry _entry;
        public DisplayEntry Entry { get => _entry; set => SetProperty(ref _entry, value); }

        private async  void GoBack()
        {
            await _navigationHelper.GoBackAsync();
        }

        public override void Initialize(INavigationParameters parameters)
        {
            var entry = (DisplayEntry) parameters["DisplayEntry"];
            Entry = entry;

            // Filters are set before the subscription below, so its emissions are limited to this
            // one entry.
            _registrationsStream.NoChangeSets = true;
            _registrationsStream.InitFilters(entry.Id, entry.GroupId, entry.Type, false, null);

            _registrationsStream
                .All
                .Subscribe(modelList =>
                {
                    // Emissions while the stream is initializing are skipped; otherwise an empty
                    // list emitted during initialization would close the page at once.
                    if (_registrationsStream.Initializing)
                        return;

                    var model = modelList.FirstOrDefault();
                    // No matching item means the entry is gone, for example after a sync removed it,
                    // so the page closes.
                    if (model == null)
                    {
                        GoBack();
                        return;
                    }

                    Entry = model;
                    // Example: ProjectId 0 gives ShowProject false, and any positive id gives
                    // true.
                    ShowProject = Entry.ProjectId > 0;
                    // Edit and delete buttons are hidden while the entry waits for the employee or
                    // after the approver declined it; every other approval status shows them.
                    ShowButtons = Entry.ApprovalStatus != ApprovalStatus.WaitingForEmployee && Entry.ApprovalStatus != ApprovalStatus.DeclinedByApprover;

                    // Raised explicitly so bindings on Entry's members refresh even in the case
                    // where the assignment above saw an equal value and raised nothing.
                    RaisePropertyChanged(nameof(Entry));
                }).DisposeWith(SubscriptionDisposable);
        }
        public static async Task ShowDetail(
            NavigationHelper navigationHelper, 
            DisplayEntry displayEntry)
        {
            // Salary-account and general entries return here without navigating; every other type
            // opens DetailAbsencePage.
            if (displayEntry.Type == DisplayType.SalaryAccount || displayEntry.Type == DisplayType.General)
                return;

            var parms = new NavigationParameters
            {
                { "DisplayEntry", displayEntry}
            };

            await navigationHelper.SafeNavigateAsync("DetailAbsencePage", parms);
        }
    }
}
