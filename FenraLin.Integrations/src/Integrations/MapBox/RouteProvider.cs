/*
 * Builds a MapBox driving directions URL from two geocoded places and reads the answer as an
 * AddressRoute.
 */
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using FenraLin.Configuration;
using FenraLin.Integrations.MapBox.Model;
using FenraLin.Integrations.RequestProvider;
using FenraLin.Interfaces;
using static FenraLin.Services.Model.MapboxRouteResult;

namespace FenraLin.Integrations.MapBox
{
    /// <summary>
    /// Driving route between two places through the MapBox directions service.
    /// </summary>
    public class RouteProvider : BaseHttpClientService, IRouteService<AddressCompletionFeature, AddressRoute>
    {
        private readonly IConfiguration _configuration;

        public RouteProvider(HttpClient httpClient, IConfiguration configuration) : base(httpClient)
        {
            _configuration = configuration;
        }

        public Task<AddressRoute> ComputeRoute(AddressCompletionFeature origin, AddressCompletionFeature destination)
        {
            // center[0] is the longitude and center[1] the latitude, the order the path takes, so
            // each place needs at least two center values. The invariant culture keeps decimal
            // dots, for example 12.57,55.68;10.2,56.15.
            return GetAsync<AddressRoute>(string.Format(CultureInfo.InvariantCulture, "{0}/directions/v5/mapbox/driving/{1},{2};{3},{4}",
                _configuration.MapBoxUrl, origin.center[0], origin.center[1], destination.center[0], destination.center[1]));
        }
    }
}
