/*
 * Fronts an address service and a route service and keeps two caches. Autocomplete results live in
 * memory, keyed by search text and capped at ten entries with first-in eviction. Chosen addresses
 * are kept as a JSON queue in secure storage, which each PersistAddressToSuggestions call reads
 * and rewrites whole. ComputeRoute and LookupCoordinates pass straight through to the services.
 */
using System;
using FenraLin.Interfaces;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using System.Linq;

namespace FenraLin.Services
{
    public class AddressLogic<TAddressType, TRouteType> : IAddressLogic<TAddressType, TRouteType>
    {
        private readonly IAddressService<TAddressType> _addressService;
        private readonly IRouteService<TAddressType, TRouteType> _routeService;
        private readonly ISecureStorage _storage;

        /// <summary>
        /// Single secure-storage key shared by LoadOldResults and Save, so every call reads and
        /// replaces the same list.
        /// </summary>
        const string ResultsKey = "LastAddressQueryResults";
        const int CacheSize = 10;

        private ConcurrentDictionary<string, List<TAddressType>> _cache = new ConcurrentDictionary<string, List<TAddressType>>();
        /// <summary>
        /// Records search strings in insertion order so the oldest cache entry can be found; only
        /// cache misses are added.
        /// </summary>
        private Queue<string> recentSearches = new Queue<string>();

        public AddressLogic(IAddressService<TAddressType> provider, IRouteService<TAddressType, TRouteType> routeService, ISecureStorage storage)
        {
            _addressService = provider;
            _routeService = routeService;
            _storage = storage;
        }

        public async Task<TRouteType> ComputeRoute(TAddressType start, TAddressType end)
        {
            return await _routeService.ComputeRoute(start, end);
        }

        public async Task PersistAddressToSuggestions(TAddressType address)
        {
            if (address == null)
            {
                return;
            }
            var recentResults = await LoadOldResults().ConfigureAwait(false);

            // Duplicates are detected with Equals, so an address already stored is not moved or
            // refreshed, and storage is not rewritten.
            if (recentResults.Any(x => x.Equals(address)))
            {
                return;
            }

            if (recentResults != null)
            {
                // Drops the oldest entries until there is room: with ten stored, one is dequeued
                // before the new address is enqueued, leaving ten.
                while (recentResults.Count >= CacheSize)
                {
                    recentResults.Dequeue();
                }

                recentResults.Enqueue(address);
            }

            await Save(recentResults).ConfigureAwait(false);
        }

        public async Task<TAddressType> LookupCoordinates(double lon, double lat)
        {
            try
            {
                return await _addressService.LookupAddressFromLatLon(lon, lat).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task<List<TAddressType>> AutocompleteAddress(string searchString)
        {
            var result = new List<TAddressType>();
            if (string.IsNullOrEmpty(searchString))
            {
                return result;
            }
            // A hit returns the cached list instance itself, so every caller that hits the same
            // key shares one list.
            if (_cache.ContainsKey(searchString))
            {
                return _cache[searchString];
            }
            try
            {
                result = await _addressService.AutocompleteAddress(searchString).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw e;
            }
            recentSearches.Enqueue(searchString);
            _cache[searchString] = result;
            // Eviction follows recentSearches: after ten distinct misses, the eleventh adds an
            // entry, Count becomes eleven, and the first search string is removed.
            if (_cache.Count > CacheSize)
            {
                _cache.Remove(recentSearches.Dequeue(), out var l);
            }
            return result;
        }
        public async Task<Queue<TAddressType>> LoadOldResults()
        {
            string resultsAsText = null;
            try
            {
                resultsAsText = await _storage.GetAsync(ResultsKey).ConfigureAwait(false);
            }
            catch
            {
                // ignored
            }

            // A storage read failure leaves the text null and yields an empty queue, the same as
            // when nothing has been saved yet.
            if (resultsAsText != null)
                return JsonConvert.DeserializeObject<Queue<TAddressType>>(resultsAsText);
            return new Queue<TAddressType>();
        }

        /// <summary>
        /// Serializes the whole queue and overwrites the stored value; storage write errors are
        /// discarded.
        /// </summary>
        private async Task Save(Queue<TAddressType> cache)
        {
            var resultsAsText = JsonConvert.SerializeObject(cache);
            try
            {
                await _storage.SetAsync(ResultsKey, resultsAsText).ConfigureAwait(false);
            }
            catch
            {
                // ignored
            }
        }
    }
}
