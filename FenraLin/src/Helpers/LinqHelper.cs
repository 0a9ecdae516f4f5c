/*
 * Adds a lazy DistinctBy that yields, in source order, the first element for each key produced by
 * keySelector.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Helpers
{
    static internal class LinqHelper
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // Add returns false for a key already seen, so keys 1, 2, 1 yield only the first
                // two elements.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
