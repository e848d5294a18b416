/*
 * Small helpers for dictionary lookup, removal and sorting, plus a name disambiguator for
 * collections of names.
 */
namespace Selmerel.Core
{
	public static class DictionaryExtensionMethods
	{
		public static TV GetValueOrDefaultDictionary<TK, TV>(this IDictionary<TK, TV> dictionary, TK key)
		{
			TV val;

			if (!dictionary.TryGetValue(key, out val))
				return default(TV);

			return val;
        }

		public static void RemoveIfExists<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
		{
			if (dictionary.ContainsKey(key))
			{
				dictionary.Remove(key);
			}
		}

		public static SortedDictionary<K, V> ToSortedDictionary<K, V>(this Dictionary<K, V> existing)
		{
			return new SortedDictionary<K, V>(existing);
		}

		/// <summary>
		/// Blank or unused names come back unchanged. Otherwise digits 1, 2, … are appended until
		/// unused, e.g. {"Col","Col1"} with "Col" gives "Col2".
		/// </summary>
		public static string GetUniqueName(this IReadOnlyCollection<string> namesSoFar, string name)
		{
			if (string.IsNullOrWhiteSpace(name) || !namesSoFar.Contains(name)) return name;

			string testName;
			int disambiguation = 0;
			do
			{
				testName = name + ++disambiguation;
			}
			while (namesSoFar.Contains(testName));

			return testName;
		}
	}
}
