/*
 * Lets the user pick an address on a page that callers open with the static LookupAddress and then
 * await. LookupAddress keeps a TaskCompletionSource and a navigation helper in static fields, so
 * whichever instance backs the page can complete the caller's task. A timer runs PerformSearch on
 * the current SearchText every two seconds and hands the autocomplete results to SearchResults on
 * the main thread. PreviousResults is filled once from stored suggestions. Choosing an address or
 * cancelling completes the task, stores the choice as a suggestion and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraLin.ViewModels.Base;
using FenraLin.Models;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Integrations.MapBox.Model;
using FenraLin.Services;
using static FenraLin.Services.Model.MapboxRouteResult;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenraLin.ViewModels
{
    public class AddressLookupPageViewModel : ViewModelBase
    {
        private IAddressLogic<AddressCompletionFeature, AddressRoute> _service;
        private readonly ITranslationProvider _translationProvider;
        private Timer _timer;

        public Command <AddressCompletionFeature> SelectAddress { get; set; }
        public Command CancelCommand { get; private set; }

        /// <summary>
        /// Starts signalled, so the first selection passes, and then acts as a gate that lets only
        /// one selection run until its finally block sets it again.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                _timer.Dispose();
        }

        public void SelectAddressAndGoBack(AddressCompletionFeature address)
        {
            // WaitOne(0) takes the signal without blocking; a second tap while a selection is
            // still navigating back returns here and does nothing.
            if (_signal.WaitOne(0) == false)
                return;

            async void SetResultAndGoBack()
            {
                try
                {
                    // The caller awaiting LookupAddress resumes with this address, or with null
                    // when CancelCommand triggered the call.
                    _tcs?.TrySetResult(address);
                    await _service.PersistAddressToSuggestions(address);
                    await _navigationHelper.GoBackAsync();
                    _navigationHelper = null;
                }
                finally
                {
                    // Runs once SetResultAndGoBack has finished navigating back, or has failed.
                    _signal.Set();
                }
            }
            SetResultAndGoBack();
        }
        private async Task SetAsyncCacheResults()
        {
            // ConfigureAwait(false) lets the assignment to PreviousResults run on whatever thread
            // the load finished on; the constructor starts this method without awaiting it.
            var oldSearches = await _service.LoadOldResults().ConfigureAwait(false);
            PreviousResults = oldSearches;
        }
        private List<AddressCompletionFeature> _searchResults = new List<AddressCompletionFeature>();
        private Queue<AddressCompletionFeature> _previousResults = new Queue<AddressCompletionFeature>();

        public AddressLookupPageViewModel(IAddressLogic<AddressCompletionFeature, AddressRoute> service, ITranslationProvider translationProvider)
        {
            _service = service;
            _translationProvider = translationProvider;
            // Fires first two seconds after construction and then every two seconds on a timer
            // thread, searching with the current SearchText whether or not it changed.
            _timer = new Timer((state) =>
            {
                PerformSearch.Execute(SearchText);
            }, null,TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2));

            SelectAddress = new Command<AddressCompletionFeature>(SelectAddressAndGoBack);
            CancelCommand = new Command(() => SelectAddressAndGoBack(null));

            SetAsyncCacheResults();
        }

        public ICommand PerformSearch => new Command<string>
            (
                async (query) =>
                {
                    try
                    {
                        var results = await _service.AutocompleteAddress(query);
                        Device.BeginInvokeOnMainThread(() => SearchResults = results);
                    }
                    catch (Exception e)
                    {
                        // Change(-1, -1) stops the timer, and nothing shown restarts it, so after
                        // one failed search no further automatic searches run on this instance.
                        _timer.Change(-1, -1);
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                _translationProvider.TokenToText(
                                    "MileagePage.ErrorConnectionTitle",
                                    "Problemer i forbindelsen"),
                                _translationProvider.TokenToText(
                                    "MileagePage.ErrorConnectionDesc",
                                    "Det er ikke muligt at hente din lokation. Kontroller venligst om telefonen er forbundet til internettet."),
                                "Ok");
                        });
                    }
                }
            );

        private static TaskCompletionSource<AddressCompletionFeature> _tcs;
        private static NavigationHelper _navigationHelper;

        public static async Task<AddressCompletionFeature> LookupAddress(NavigationHelper navigationHelper)
        {
            _navigationHelper = navigationHelper;

            // A lookup still pending from an earlier call is completed with null before its source
            // is replaced, so that earlier caller is not left waiting.
            _tcs?.TrySetResult(null);
            _tcs = new TaskCompletionSource<AddressCompletionFeature>();

            await _navigationHelper.SafeNavigateAsync("AddressLookupPage");

            // Completes only when SelectAddressAndGoBack sets the result, which can be long after
            // navigation to the page has finished.
            return await _tcs.Task;
        }

        public List<AddressCompletionFeature> SearchResults { get => _searchResults; set => SetProperty(ref _searchResults, value); }
        public Queue<AddressCompletionFeature> PreviousResults { get => _previousResults; set => SetProperty(ref _previousResults, value); }


        string _searchText;

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
            }
        }
    }
}
