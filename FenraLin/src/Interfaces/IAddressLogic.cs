using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenraLin.Interfaces
{
    /// <summary>
    /// Generic over address and route types so the lookup logic does not bind to one map provider's
    /// models.
    /// </summary>
    public interface IAddressLogic<AddressType, RouteType>
    {
        /// <summary>
        /// Compute a route between two addresses
        /// </summary>
        Task<RouteType> ComputeRoute(AddressType start, AddressType end);

        /// <summary>
        /// Save the address to the suggestions
        /// </summary>
        Task PersistAddressToSuggestions(AddressType address);

        /// <summary>
        /// Lookup one address as coordinates
        /// </summary>
        Task<AddressType> LookupCoordinates(double lon, double lat);

        /// <summary>
        /// Lookup autocomplete based on typed text
        /// </summary>
        Task<List<AddressType>> AutocompleteAddress(string searchString);

        /// <summary>
        /// Load old results from previous searches
        /// </summary>
        Task<Queue<AddressType>> LoadOldResults();
    }
}
