/*
 * Drives the overview page, which shows three things: the user's real-time balances, registrations
 * that failed and, for employees with leader rights, the count of registrations awaiting approval.
 * The constructor filters two registration streams differently, registers as a count observer with
 * app initialization and creates the commands. Initialize subscribes to up to three streams into
 * one CompositeDisposable, which Dispose releases, and shows release notes once per new build.
 * Pull to refresh asks the service dispatcher for a forced refresh, and the observer callbacks
 * OnReset and OnComplete turn the refresh spinner on and off.
 */
using DynamicData.Binding;
using FenraLin.Database;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Streams;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Helpers;
using FenraLin.Models;
using FenraLin.Services;
using FenraLin.UserControls.Dialog;
using FenraLin.ViewModels.Base;
using FenraLin.Views;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class OverviewPageViewModel : PageViewModelBase, ICountObserver
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly RealTimeBalanceStream _realTimeBalanceStream;
        private readonly RegistrationsStream _failedRegistrationsStream;
        private readonly RegistrationsStream _notOnlyFailedRegistrationsStream;
        private readonly Session _session;
        private readonly ISecureStorage _storage;
        private readonly ServiceDispatcher _dispatcher;
        /// <summary>
        /// Secure storage key for the build number last seen; Initialize compares it with the
        /// current build to decide whether to show release notes.
        /// </summary>
        private const string _buildKey = "last-build-number-of-phone";
        private bool _isLeader;
        private bool _hasRegistrations;
        private int _unapprovedRegistrationsCount;
        private bool _isRefreshing;
        /// <summary>
        /// Replaced with a new collection on every emission rather than reloaded, so the view
        /// rebinds to the whole list.
        /// </summary>
        private ObservableCollection<DisplayEntry> _failedRegistrationsHack;
        private CompositeDisposable SubscriptionDisposable { get; set; }

        public DynamicData.Binding.ObservableCollectionExtended<RealTimeBalance> RealTimeBalances { get; set; } = new DynamicData.Binding.ObservableCollectionExtended<RealTimeBalance>();

        public DynamicData.Binding.ObservableCollectionExtended<DisplayEntry> FailedRegistrations { get; private set; }
        public DateTime LastOnlineAt { get; private set; }

        public bool IsLeader
        {
            get => _isLeader;
            set => SetProperty(ref _isLeader, value);
        }

        public bool HasRegistrations
        {
            get => _hasRegistrations;
            set => SetProperty(ref _hasRegistrations, value);
        }
        public int UnapprovedRegistrationsCount
        {
            get => _unapprovedRegistrationsCount;
            set => SetProperty(ref _unapprovedRegistrationsCount, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ICommand GoToLeaderView { get; set; }
        public ICommand RefreshCommand { get; set; }

        private bool _hasFailedRegistrations = false;

        public OverviewPageViewModel(
            NavigationHelper navigationHelper,
            RealTimeBalanceStream realTimeBalanceStream,
            RegistrationsStream failedRegistrationsStream,
            RegistrationsStream notOnlyFailedRegistrationsStream,
            AppInitialization appInitialization,
            Session session,
            ISecureStorage storage,
            ServiceDispatcher dispatcher,
            IConnectivity connectivity)
            : base (connectivity)
        {
            _navigationHelper = navigationHelper;
            _realTimeBalanceStream = realTimeBalanceStream;
            _failedRegistrationsStream = failedRegistrationsStream;
            _notOnlyFailedRegistrationsStream = notOnlyFailedRegistrationsStream;
            _session = session;
            _storage = storage;
            _dispatcher = dispatcher;
            // The two streams share a type but are filtered differently. The first uses the
            // default DisplayType, a true flag and no approval filter. The second uses ShiftPlan,
            // false and only AwaitingApproval, and it feeds UnapprovedRegistrationsCount.
            _failedRegistrationsStream.NoChangeSets = true;
            _failedRegistrationsStream.InitFilters(null, null, new DisplayType(), true, null);
            _notOnlyFailedRegistrationsStream.InitFilters(null, null, DisplayType.ShiftPlan, false, new[] { ApprovalStatus.AwaitingApproval });
            _notOnlyFailedRegistrationsStream.NoChangeSets = false;

            // Passes this instance as the count observer, whose OnReset and OnComplete toggle
            // IsRefreshing.
            appInitialization.Subscribe(this);

            
            SubscriptionDisposable = new CompositeDisposable();
            FailedRegistrations = new DynamicData.Binding.ObservableCollectionExtended<DisplayEntry>();
            GoToLeaderView = new Command(DoChangeToLeaderView);
            RefreshCommand = new Command(ExecuteRefreshCommand);
            // Set once at construction and not updated anywhere in this class.
            LastOnlineAt = DateTime.Now;
        }


        public override async void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // Streams are subscribed before the storage await, so data flows in while the release
            // note check is still pending.
            InitStreams();
            
            var currentBuild = Assembly.GetExecutingAssembly().GetName().Version.Build;
            // Defaults to the current build, so a missing or unreadable stored value counts as no
            // change and no popup is shown. Example: stored 41, current 42 and HasChanges(41) true
            // shows the notes from 41 to 42.
            var buildFromStorage = currentBuild;
            try
            {
                var lastBuildAsString = await _storage.GetAsync(_buildKey);
                if (lastBuildAsString != null)
                {
                    buildFromStorage = Convert.ToInt32(lastBuildAsString);
                }
            }
            // just continue if try get from storage fails
            catch (Exception)
            {
            }
            // Check if it is the first time the app is run on this build
            if (currentBuild != buildFromStorage && ChangelogLookup.HasChanges(buildFromStorage))
            {
                await PopupNavigation.Instance.PushAsync(new ReleaseNotesPopup(buildFromStorage, currentBuild)
                {
                    CancelCommand = new Command(async () =>
                    {
                        await PopupNavigation.Instance.PopAsync();
                    })
                });
            }
            // Save current build in storage
            await _storage.SetAsync(_buildKey, currentBuild.ToString());
        }

        // Leader actions
        private async void DoChangeToLeaderView()
        {
            _session.LoginType = LoginType.Leader;
            await _navigationHelper.GotoMainApp(_session, true);
        }

        private void ExecuteRefreshCommand()
        {
            // Only raises the request; IsRefreshing is driven by the observer callbacks, not set
            // here.
            _dispatcher.OnRequest("forceRefresh");
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Ends every stream subscription added through DisposeWith in InitStreams.
            if (disposing)
                SubscriptionDisposable.Dispose();
        }

        public bool HasFailedRegistrations
        {
            get => _hasFailedRegistrations;
            set => SetProperty(ref _hasFailedRegistrations, value);
        }

        public ObservableCollection<DisplayEntry> FailedRegistrationsHack
        {
            get => _failedRegistrationsHack;
            set => SetProperty(ref _failedRegistrationsHack, value);
        }
        
        private void InitStreams()
        {
            // Copies each balance and its sub balances into page models; a sub balance without a
            // setup subcategory gets SalaryPartId 0.
            _realTimeBalanceStream.RealTimeBalances.Subscribe(modelList =>
            {
                IsBusy = true;
                var viewModelRealTimeBalances = new List<RealTimeBalance>();

                viewModelRealTimeBalances.AddRange(modelList.Select(x => new RealTimeBalance
                {
                    CustomerSpecificName = x.CustomerSpecificName,
                    CustomerSpecificHint = x.CustomerSpecificHint,
                    Icon = x.Icon,
                    BalanceUnit = x.BalanceUnit,
                    TotalRemaining = x.TotalRemaining,
                    RealTimeSubBalances = x.RealTimeSubBalances.Select(y => new RealTimeSubBalance
                    {
                        CustomerSpecificName = y.CustomerSpecificName,
                        SubBalanceType = y.SubBalanceType,
                        TotalRemaining = y.TotalRemaining,
                        BalanceUnit = y.BalanceUnit,
                        SalaryPartId = y.RealTimeSetupSubCategory != null ? y.RealTimeSetupSubCategory.RemainingSalaryPart : 0,
                    }).ToList()
                }));

                // Suspending notifications makes Load raise one reset for the whole list.
                using (RealTimeBalances.SuspendNotifications())
                {
                    RealTimeBalances.Load(viewModelRealTimeBalances);
                }

                // IsEmpty reflects only the balance list, not the registration lists.
                IsEmpty = !modelList.Any();
                IsBusy = false;
            }).DisposeWith(SubscriptionDisposable);

            _failedRegistrationsStream.All.Subscribe(modelList =>
            {
                IsBusy = true;

                FailedRegistrationsHack = new ObservableCollection<DisplayEntry>(modelList);
                // The assignment inside the condition both publishes HasFailedRegistrations and
                // guards Last() against an empty list.
                if (HasFailedRegistrations = modelList.Any())
                    FailedRegistrationsHack.Last().IsLast = true;

                IsBusy = false;
            }).DisposeWith(SubscriptionDisposable);
            

            // Only employees with leader rights subscribe to the approval count; for every other
            // login type UnapprovedRegistrationsCount stays 0.
            if (_session.LoginType == LoginType.EmployeeWithLeaderPrivillige)
            {
                _notOnlyFailedRegistrationsStream.All.Subscribe(modelList =>
                {
                    UnapprovedRegistrationsCount = modelList.Count();

                    IsBusy = false;
                }).DisposeWith(SubscriptionDisposable);
            }
        }

        /// <summary>
        /// Called when a refresh starts; total is ignored and only the spinner is turned on.
        /// </summary>
        public async Task OnReset(int total)
        {
            IsRefreshing = true;
        }

        /// <summary>
        /// Progress steps are not shown on this page.
        /// </summary>
        public async Task OnIncrement(int increment = 1)
        {
        }

        public async Task OnComplete()
        {
            // Turns the spinner off once the refresh reports completion.
            IsRefreshing = false;
        }

        /// <summary>
        /// Salary entries open the salary detail page; every other display type goes to the absence
        /// detail page.
        /// </summary>
        protected async override void OnItemSelected()
        {
            Console.WriteLine(((DisplayEntry)ItemSelected)?.Type + " has been selected");
            if (ItemSelected is DisplayEntry display)
            {
                var type = display.Type;
                if (type == DisplayType.Salary)
                    await DetailSalaryPageViewModel.ShowDetail(_navigationHelper, display);
                else
                    await DetailAbsencePageViewModel.ShowDetail(_navigationHelper, display);
            }
        }

        /// <summary>
        /// Page copy of one balance, filled by InitStreams; RealTimeSubBalances is always a list,
        /// possibly empty.
        /// </summary>
        public class RealTimeBalance
        {
            public string Icon { get; set; }
            public string CustomerSpecificName { get; set; }
            public string CustomerSpecificHint { get; set; }
            public float TotalRemaining { get; set; }
            public int BalanceUnit { get; set; }
            public List<RealTimeSubBalance> RealTimeSubBalances { get; set; }
        }

        public class RealTimeSubBalance
        {
            public string CustomerSpecificName { get; set; }
            public SubBalanceType SubBalanceType { get; set; }
            public float TotalRemaining { get; set; }
            public int BalanceUnit { get; set; }
            public int SalaryPartId { get; set; }
        }
    }
}
