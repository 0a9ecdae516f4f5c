/*
 * Generic address lookup: autocomplete from text, and reverse lookup by coordinates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenraLin.Interfaces
{
    public interface IAddressService<T>
    {
        Task<List<T>> AutocompleteAddress(string searchString);

        /// <summary>
        /// Longitude comes before latitude.
        /// </summary>
        Task<T> LookupAddressFromLatLon(double lon, double lat);
    }
}
