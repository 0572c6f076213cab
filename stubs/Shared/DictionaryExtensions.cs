// Stands in for the maker's dictionary helper in Oblatix.ManicTime.Shared (AddRange).
using System.Collections.Generic;

namespace Oblatix.ManicTime.Shared
{
    public static class DictionaryExtensions
    {
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (var item in items)
                dictionary.Add(item.Key, item.Value);
        }
    }
}
