/*
 * Shows progress while app initialization runs. The constructor registers this view model as an
 * observer of AppInitialization, and OnNavigatedTo starts the "App.Init" request through the
 * dispatcher. OnReset and OnIncrement then update the progress fraction and its "count / total"
 * text. OnComplete records the schema version, opens the main app and unsubscribes.
 */
using System;
using System.Threading.Tasks;
using FenraLin.Database;
using FenraLin.Helpers;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class InitializationPageViewModel: PageViewModelBase, ICountObserver
    {
        private readonly Session _session;
        private readonly AppInitialization _appInitialization;
        private readonly ServiceDispatcher _serviceDispatcher;
        private readonly NavigationHelper _navigationHelper;
        private string _progressString;
        private double _progress;
        private int _count;
        private int _total;

        public string ProgressString
        {
            get => _progressString;
            set => SetProperty(ref _progressString, value);
        }

        public double Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public InitializationPageViewModel(
            AppInitialization appInitialization,
            ServiceDispatcher serviceDispatcher,
            NavigationHelper navigationHelper,
            Session session,
            IConnectivity connectivity) : base (connectivity)
        {
            _appInitialization = appInitialization;
            _serviceDispatcher = serviceDispatcher;
            _navigationHelper = navigationHelper;
            _session = session;
            _appInitialization.Subscribe(this);
        }
        
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            _serviceDispatcher.OnRequest("App.Init");
            Progress = 0.0d;
            ProgressString = string.Format($"...");
        }

        /// <summary>
        /// Resets the count to 0 and the progress to 0. A total of 0 makes 0.0/0 produce NaN for
        /// Progress.
        /// </summary>
        public async Task OnReset(int total)
        {
            _total = total;
            _count = 0;
            
            Progress = (double)_count / _total;
            ProgressString = string.Format($"{_count} / {_total}");
        }

        /// <summary>
        /// Adds to the running count. Example: with a total of 40 and 10 single increments,
        /// Progress is 0.25 and the text reads "10 / 40".
        /// </summary>
        public async Task OnIncrement(int increment = 1)
        {
            _count += increment;                       
            Progress = (double)_count / _total;
            ProgressString = string.Format($"{_count} / {_total}");
        }

        /// <summary>
        /// Returns at once, queueing the work on the main thread. In order, it stores the schema
        /// version, navigates to the main app, then stops observing.
        /// </summary>
        public async Task OnComplete()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await _session.SetLastSchemaInitialization(RealmFactory.CommonRealmSchemaVersion);
                await _navigationHelper.GotoMainApp(_session);
                _appInitialization.Unsubscribe(this);
            });
        }
    }
}
