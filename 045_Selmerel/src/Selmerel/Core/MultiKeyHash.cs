/*
 * Stores values under one key object or under a sequence of keys flattened to one string, all in a
 * single concurrent dictionary. The MultipleRecordsFoundOption given to the constructor decides
 * what a repeated key does: ReturnAll collects values into a List<object>, ReturnFirst keeps the
 * first value, and Replace overwrites. Null keys map to a fixed placeholder string, and Replace
 * stores the NullValue sentinel for a null value, so under Replace a stored null reads back as
 * NullValue while a missing key reads back as null.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class MultiKeyHash
    {
        public static object NullValue = new object();
        /// <summary>
        /// Substituted for a null key, both alone and as one part of a multi-key string.
        /// </summary>
        private static readonly string _NullValue = new string((char)0, 5);

        public MultiKeyHash(int keyCount, MultipleRecordsFoundOption multipleRecordsOption)
        {          
            KeyCount = keyCount;
            Dictionary = new ConcurrentDictionary<object, object>();
            MultipleRecordsOption = multipleRecordsOption;          
        }

        private MultipleRecordsFoundOption MultipleRecordsOption { get; }

        public int KeyCount { get; }

        /// <summary>
        /// Gets the total number of items that have been added to the data structure.
        /// </summary>
        public int TotalItems
        {
            // Counts distinct keys, not values: under ReturnAll three values added under one key
            // count as one.
            get { return Dictionary.Count; }
        }

        private ConcurrentDictionary<object, object> Dictionary { get; }

        public void Add(object key, object value)
        {
            // Single-key adds need a key count of one; a null key is replaced with the null
            // placeholder.
            ValidateSingleKey(key);
            key = key ?? _NullValue;

            if (MultipleRecordsOption == MultipleRecordsFoundOption.ReturnAll)
            {
                AddMultipleRecords(key, value);
                return;
            }

            if (MultipleRecordsOption == MultipleRecordsFoundOption.ReturnFirst)
            {
                // ReturnFirst keeps the first value and stores null as given, while Replace stores
                // NullValue instead.
                Dictionary.TryAdd(key, value);
                return;
            }
            // Replace
            Dictionary[key] = value ?? NullValue;
        }

        private void AddMultipleRecords(object key, object value)
        {
            // Under ReturnAll, Retrieve and TryGetValue hand back this List<object> rather than a
            // single value.
            if (!Dictionary.TryGetValue(key, out var list))
            {
                list = new List<object>();
                Dictionary[key] = list;
            }

            ((List<object>)list).Add(value);
        }

        public void Add(object key)
        {
            Add(key, null);
        }

        public void Add(object[] keys, object value)
        {
            var mkstring = GetMultiKeyString(keys);

            if (MultipleRecordsOption == MultipleRecordsFoundOption.ReturnAll)
            {
                AddMultipleRecords(mkstring, value);
                return;
            }

            if (MultipleRecordsOption == MultipleRecordsFoundOption.ReturnFirst)
            {
                Dictionary.TryAdd(mkstring, value);
                return;
            }
            // Replace
            Dictionary[mkstring] = value ?? NullValue;
        }

        public void Add(object[] keys)
        {
            Add(keys, null);
        }

        public bool Contains(object key)
        {
            ValidateSingleKey(key);
            return Dictionary.ContainsKey(key ?? _NullValue);
        }

        public bool Contains(object[] keys)
        {
            var mkstring = GetMultiKeyString(keys);
            return Dictionary.ContainsKey(mkstring);
        }

        /// <summary>
        /// Attempts to add a key.  If the key already exists, it returns without adding.
        /// </summary>
        public bool TryAdd(object key)
        {
            var k = key ?? _NullValue;
            // Stores null as the value, whereas the array overload stores NullValue.
            return Dictionary.TryAdd(k, null);
        }

        public bool TryAdd(object[] keys)
        {
            var mkstring = GetMultiKeyString(keys);
            return Dictionary.TryAdd(mkstring, NullValue);
        }

        public bool TryGetValue(object[] keys, out object result)
        {
            var mkstring = GetMultiKeyString(keys);
            return Dictionary.TryGetValue(mkstring, out result);
        }

        public bool TryGetValue(object key, out object result)
        {
            var k = key ?? _NullValue;
            return Dictionary.TryGetValue(k, out result);
        }

        public object Retrieve(object key)
        {
            var k = key ?? _NullValue;
            if (Dictionary.TryGetValue(k, out var result))
            {
	            return result;
            }

            // A missing key and a stored null, as left by ReturnFirst or the single-key TryAdd,
            // both come back as null here.
            return null;
        }

        public object Retrieve(object[] keys)
        {
            var mkstring = GetMultiKeyString(keys);
            if (!Dictionary.TryGetValue(mkstring, out var result))
                return null;

            return result;
        }

        private void ValidateSingleKey(object key)
        {
            // Each single-key method that calls this throws CPException naming KeyCount unless the
            // hash was built with a key count of one.
            if (KeyCount != 1)
                throw new CPException(
                    string.Format(Localizable.Messages.YouMustProvideP0KeysForThisHashtable.Text, KeyCount));
        }

        public static string GetMultiKeyString(object[] keys)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < keys.Length; i++)
            {
                if (i > 0)
                    sb.Append("_|_");

                // Keys compare by their ToString text, so the integer 1 and the string "1" address
                // the same entry; keys {1, null, "a"} become "1", the separator, the null
                // placeholder, the separator, then "a".
                sb.Append(keys[i] == null ? _NullValue : keys[i].ToString());
            }

            return sb.ToString();
        }
    }
}
