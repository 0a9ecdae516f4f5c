/*
 * Calls the MapBox geocoding endpoint under the configured MapBox URL and unwraps the features
 * list from its answer. Forward search is limited to Denmark with autocomplete on, and reverse
 * lookup takes longitude before latitude. Both read the answer into the private FeatureCollection
 * and fall back to a default when the answer or its list is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FenraLin.Configuration;
using FenraLin.Integrations.MapBox.Model;
using FenraLin.Integrations.RequestProvider;
using FenraLin.Interfaces;

namespace FenraLin.Integrations.MapBox
{
    /// <summary>
    /// Address search and reverse lookup through the MapBox geocoding service, in Danish.
    /// </summary>
    public class AddressCompletionProvider : BaseHttpClientService, IAddressService<AddressCompletionFeature>
    {
        private readonly IConfiguration _configuration;

        public AddressCompletionProvider(HttpClient httpClient, IConfiguration configuration) : base(httpClient)
        {
            _configuration = configuration;
        }

        public async Task<List<AddressCompletionFeature>> AutocompleteAddress(string searchString)
        {
            // EscapeDataString keeps spaces, slashes and letters like ø from breaking the path:
            // "Nørre Allé 5" becomes N%C3%B8rre%20All%C3%A9%205.
            var result = await GetAsync<FeatureCollection>($"{_configuration.MapBoxUrl}/geocoding/v5/mapbox.places/{Uri.EscapeDataString(searchString)}.json?country=dk&language=da&autocomplete=true");
            // A missing answer or missing list gives an empty list, so callers never get null
            // here.
            return result?.features ?? new List<AddressCompletionFeature>();
        }

        public async Task<AddressCompletionFeature> LookupAddressFromLatLon(double lon, double lat)
        {
            // The invariant culture writes 12.57,55.68; a Danish culture would write decimal
            // commas and run the two coordinates together.
            var result = await GetAsync<FeatureCollection>(string.Format(CultureInfo.InvariantCulture, "{0}/geocoding/v5/mapbox.places/{1},{2}.json?language=da", _configuration.MapBoxUrl, lon, lat));
            // Returns null when there is no answer or no feature.
            return result?.features?.FirstOrDefault();
        }

        private class FeatureCollection
        {
            public List<AddressCompletionFeature> features { get; set; }
        }
    }
}
