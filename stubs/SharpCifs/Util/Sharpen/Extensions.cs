// Stand-in for SharpCifs.Util.Sharpen, written from the product's calls: IsEmpty() on lists and arrays,
// Get(key) on dictionaries (Java Map.get: the default value when the key is missing), AddItem(item) and
// Sort(comparer) on lists (Java Collections.sort: sorts the list in place).
using System.Collections;
using System.Collections.Generic;

namespace SharpCifs.Util.Sharpen
{
    /// <summary>Java-style helpers on .NET collections.</summary>
    public static class Extensions
    {
        public static bool IsEmpty<T>(this ICollection<T> collection)
        {
            return collection.Count == 0;
        }

        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }

        public static bool AddItem(this IList list, object item)
        {
            list.Add(item);
            return true;
        }

        public static void Sort<T>(this IList<T> list, IComparer<T> comparer)
        {
            var sorted = new List<T>(list);
            sorted.Sort(comparer);
            for (var i = 0; i < sorted.Count; i++)
                list[i] = sorted[i];
        }
    }
}
