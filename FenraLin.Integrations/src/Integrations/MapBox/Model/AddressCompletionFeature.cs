using System.Collections.Generic;

namespace FenraLin.Integrations.MapBox.Model
{
    /// <summary>
    /// One place of a geocoding answer; property names match the JSON keys. Two features are the
    /// same address when their ids are equal, so a stored suggestion is recognised again.
    /// </summary>
    public class AddressCompletionFeature
    {
        public string id { get; set; }
        public string text_da { get; set; }
        public string place_name_da { get; set; }

        /// <summary>
        /// Longitude first, then latitude.
        /// </summary>
        public List<double> center { get; set; }

        public override bool Equals(object obj)
        {
            return obj is AddressCompletionFeature other && other.id == id;
        }

        public override int GetHashCode()
        {
            return id?.GetHashCode() ?? 0;
        }
    }
}
