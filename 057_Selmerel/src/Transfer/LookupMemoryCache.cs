/*
 * Keeps lookup results in memory in a concurrent dictionary keyed by the joined text of the key
 * parts, with the original key array stored beside each value. With IsReturnMultiple set, each key
 * collects a list of value arrays. Otherwise each key holds one value array, and adding first
 * trims the cache by least recent use when a maximum size is set. TryGetValue refreshes an entry's
 * LastUsed time, which is what the trimming orders on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer
{
    internal class LookupMemoryCache
    {
        /// <summary>
        /// Joins key parts into one string key, so keys compare by their ToString text: the int 1
        /// and the string "1" give the same entry.
        /// </summary>
        public const string STR_DELIM = "_|_";
        /// <summary>
        /// Zero, the default, turns size trimming off.
        /// </summary>
        private readonly int MaxSize;
        /// <summary>
        /// Share of MaxSize removed on a trim; 25 leaves 75 percent.
        /// </summary>
        private readonly int CleanupPercentage = 25;
        private readonly ConcurrentDictionary<string, KeyValueData> Items = new();

        public LookupMemoryCache(int maxSize = 0)
        {
            MaxSize = maxSize;
        }

        /// <summary>
        /// Set this before the first TryAdd, because in multiple mode TryAdd casts each stored
        /// Value to List&lt;object[]&gt;.
        /// </summary>
        public bool IsReturnMultiple { get; set; }

        public IEnumerable<KeyValueData> Values => Items.Values;

        public int Count => Items.Count;

        // A null key part becomes "__NULL__", so it stays apart from an empty string.
        private static string GetCacheKey(object[] key) => GetDelimitedString(key, STR_DELIM, "__NULL__");

        /// <summary>
        /// Stores a value under the key; in multiple mode the value joins that key's list,
        /// otherwise it becomes the key's single value.
        /// </summary>
        public bool TryAdd(object[] key, object[] value)
        {
            if (IsReturnMultiple)
            {
                // An existing key gets the value appended to its list. This branch does no size
                // trimming and returns true in both cases.
                if (Items.TryGetValue(GetCacheKey(key), out KeyValueData multipleData))
                {
                    var existingList = (List<object[]>)multipleData.Value;
                    existingList.Add(value);
                }
                else
                {
                    var multipleData2 = new KeyValueData { Key = key };
                    var list = new List<object[]>() { value };
                    multipleData2.Value = list;
                    Items.TryAdd(GetCacheKey(key), multipleData2);
                }

                return true;
            }

            // Trimming runs before the insert, so the count can reach MaxSize plus one before the
            // next add trims it.
            ManageCache();
            var data = new KeyValueData { Key = key, Value = value };
            // Returns false when the key text is already present, and the first stored value
            // stays.
            return Items.TryAdd(GetCacheKey(key), data);
        }
		#region Cache Content Management
		private void ManageCache()
        {
            // Trims only when the count is above MaxSize. For example, with MaxSize 1000 the code
            // keeps 1000 * 75 / 100 = 750 entries, so at 1001 entries it removes the 251 oldest.
            if (MaxSize == 0 || Items.Count <= MaxSize)
            {
                return;
            }

            // Integer division rounds down: MaxSize 10 keeps 10 * 75 / 100 = 7.
            int numberOfRecordsToKeep = MaxSize * (100 - CleanupPercentage) / 100;

            // Oldest LastUsed first, so entries not read recently go first.
            var orderedItems = Items.OrderBy(item => item.Value.LastUsed);
            foreach (var orderedItem in orderedItems)
            {
                Items.TryRemove(orderedItem.Key, out _);
                if (Items.Count <= numberOfRecordsToKeep)
                {
                    return;
                }
            }
        }
        #endregion
        /// <summary>
        /// On a hit, returns the stored value, which is a List&lt;object[]&gt; in multiple mode,
        /// and marks the entry as just used.
        /// </summary>
        public bool TryGetValue(object[] key, out object value)
        {
            value = null;
            // Lookups build the key the same way as TryAdd.
            var success = Items.TryGetValue(GetCacheKey(key), out KeyValueData data);
            if (success)
            {
                value = data.Value;
                data.LastUsed = DateTime.Now;
            }

            return success;
        }

		#region Shared Methods 
		/// <summary>
		/// Joins the items' ToString text with the delimiter. A null item adds nullValue, or
		/// nothing when nullValue is null, but the delimiter is still added. For example, {1, null,
		/// "a"} with "_|_" and "__NULL__" gives "1_|___NULL___|_a".
		/// </summary>
		public static string GetDelimitedString(IEnumerable list, string delimiter, string nullValue = null)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in list)
            {
                // A delimiter goes before every item except the first. An empty first item leaves
                // the builder empty, so no delimiter follows it.
                if (sb.Length != 0)
                {
                    sb.Append(delimiter);
                }

                if (item != null)
                {
                    var str = item.ToString();

                    sb.Append(str);
                }
                else if (nullValue != null)
                {
                    sb.Append(nullValue);
                }
            }

            return sb.ToString();
        }
        #endregion

        public void Clear()
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// One cache entry: the key parts, the value and when it was last read.
    /// </summary>
    internal class KeyValueData
    {
        public object[] Key;
        public object Value;
        /// <summary>
        /// Starts at creation time, so an entry never read still has a place in the trim order.
        /// </summary>
        public DateTime LastUsed = DateTime.Now;
    }
}
