/*
 * Shared base for page view models: it keeps IsOnline in step with the device's internet access,
 * exposes bindable list-view flags, and offers empty Prism navigation hooks for derived pages to
 * override. The constructor subscribes to connectivity changes and Dispose removes that handler,
 * so an instance must be disposed for the connectivity service to drop its reference to it.
 * Setting ItemSelected calls the virtual OnItemSelected.
 */
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels.Base
{
    public class PageViewModelBase : ViewModelBase, INavigatedAware, IInitialize, IInitializeAsync, IConfirmNavigation
    {
        private readonly IConnectivity _connectivity;

        private bool showListViewSeparator = true;
        public bool ShowListViewSeperator
        {
            get => showListViewSeparator;
            set => SetProperty(ref showListViewSeparator, value);
        }

        private bool _showPullToRefresh = false;
        public bool ShowPullToRefresh
        {
            get => _showPullToRefresh;
            set => SetProperty(ref _showPullToRefresh, value);
        }

        private bool isOnline;
        public bool IsOnline
        {
            get => isOnline;
            set => SetProperty(ref isOnline, value);
        }

        private object _itemSelected;
        public object ItemSelected
        {
            get => _itemSelected;
            // SetProperty's result is ignored, so OnItemSelected runs on every assignment, even
            // when the value is unchanged or null.
            set
            {
                SetProperty(ref _itemSelected, value);
                OnItemSelected();
            }
        }
        
        public PageViewModelBase(IConnectivity connectivity) 
        {
            _connectivity = connectivity;
            _connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // Seeds IsOnline from the current state, because the event reports only later changes;
            // only full internet access counts as online, so local or constrained access reads as
            // offline.
            IsOnline = _connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            }
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsOnline = e.NetworkAccess == NetworkAccess.Internet;
        }

        protected virtual void OnItemSelected()
        {
        }

        public virtual void Initialize(INavigationParameters parameters)
        {

        }

        public virtual Task InitializeAsync(INavigationParameters parameters)
        {
            return Task.CompletedTask;
        }


        /// <summary>
        /// Returning true allows every navigation away unless a subclass overrides it.
        /// </summary>
        public virtual bool CanNavigate(INavigationParameters parameters)
        {
            return true;
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
       
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
      
        }
    }
}
