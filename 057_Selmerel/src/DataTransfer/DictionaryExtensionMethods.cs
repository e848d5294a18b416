/*
 * Collects every dictionary entry whose key starts with the given key into a new list of key/value
 * pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer
{
    public static class DictionaryExtensionMethods
    {
        public static IEnumerable<KeyValuePair<string, string>> GetMatchingPairs(this Dictionary<string, string> dictionary, string key)
        {
            List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();
            (from ky in dictionary.Keys where ky == key || ky.StartsWith(key) select ky).ToList().ForEach(matchedKey =>
            {
                KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(matchedKey, dictionary[matchedKey]);
                Pairs.Add(kvp);
            });
            return Pairs;
        }
    }
}
