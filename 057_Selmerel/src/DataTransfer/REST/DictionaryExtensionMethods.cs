/*
 * Finds the dictionary entries whose key begins with a given prefix.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public static class DictionaryExtensionMethods
    {
        /// <summary>
        /// Any key that StartsWith the argument matches, so "X-" matches both "X-" and "X-Id", and
        /// an empty argument matches every key; the result follows the dictionary's key order.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetMatchingPairs(this Dictionary<string, string> dictionary, string key)
        {
            List<KeyValuePair<string, string>> Pairs = new();

            dictionary.Keys.Where(ky => ky == key || ky.StartsWith(key)).ToList().ForEach(matchedKey =>
            {
                KeyValuePair<string, string> Pair = new(matchedKey, dictionary[matchedKey]);
                Pairs.Add(Pair);
            });

            return Pairs;
        }
    }
}
