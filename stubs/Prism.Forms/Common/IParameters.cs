// Stand-in for Prism.Core: the key/value parameters passed along with navigation.
using System.Collections.Generic;

namespace Prism.Common
{
    public interface IParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>The value added under the key, or null when there is none.</summary>
        object this[string key] { get; }
    }
}
