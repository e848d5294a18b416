/*
 * A one-to-many map from a string key to a list of distinct string values, used to record and test
 * key pairs.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    class LineageGraphDictionary
    {
        public bool Exists(string key1, string key2)
        {
            var mappings = GetList(key1);
            if (mappings == null)
            {
                return false;
            }

            // Searching the value list is a linear scan.
            return mappings.Contains(key2);
        }

        /// <summary>
        /// Returns null rather than an empty list when key1 has never been added.
        /// </summary>
        private List<string> GetList(string key1)
        {
            if (!InternalDictionary.ContainsKey(key1))
            {
                return null;
            }

            var mappings = InternalDictionary[key1];
            return mappings;
        }

        /// <summary>
        /// Creates the value list on first use; adding a pair that already exists leaves the list
        /// unchanged.
        /// </summary>
        public void Add(string key1, string key2)
        {
            var mappings = GetList(key1);
            if (mappings == null)
            {
                mappings = new List<string>();
                InternalDictionary.Add(key1, mappings);
            }

            if (!(mappings.Contains(key2)))
            {
                mappings.Add(key2);
            }
        }

        protected Dictionary<string, List<string>> InternalDictionary { get; } = new Dictionary<string, List<string>>();
    }
}
