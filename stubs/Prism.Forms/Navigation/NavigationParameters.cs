// Stand-in for Prism.Forms: the parameters handed from one page's view model to the next.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Common;

namespace Prism.Navigation
{
    public interface INavigationParameters : IParameters
    {
    }

    /// <summary>
    /// Unlike Prism's NavigationParameters, this stub has no constructor that parses a query string
    /// into entries.
    /// </summary>
    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return _entries.Any(e => e.Key == key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
