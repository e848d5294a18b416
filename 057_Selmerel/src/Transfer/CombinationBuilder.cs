/*
 * Builds combinations depth-first, taking one non-empty string from each group so that no string
 * appears twice in a result. Build returns an empty list when there are no groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
	/// <summary>
	/// CombinationBuilder generates all possible combinations by selecting one element from each array in the list.
	/// </summary>
	internal class CombinationBuilder
	{
		private readonly List<string[]> Groups;

		public CombinationBuilder(List<string[]> groups)
		{
			Groups = groups;
		}

		public IEnumerable<string[]> Build()
		{
			List<string[]> results = new List<string[]>();
			if (Groups.Count == 0)
				return results;

			string[] combination = new string[Groups.Count];
			Helper(Groups, combination, 0, results);
			return results;
		}

		private void Helper(List<string[]> groups, string[] combination, int index, List<string[]> results)
		{
			if (index == groups.Count)
			{
				if (combination.Count(c => !string.IsNullOrEmpty(c)) == groups.Count)
				{
					// A clone is stored because the one working array is reused and its slots are
					// set back to null while backtracking.
					results.Add((string[])combination.Clone());
				}
				return;
			}

			var currentArray = groups[index];
			foreach (var item in currentArray)
			{
				// Skipping values already placed at an earlier index keeps each result free of
				// repeats. For example, groups [a,b] and [a] yield only [b,a].
				if (string.IsNullOrEmpty(item) || Array.IndexOf(combination, item) != -1)
					continue;

				combination[index] = item;
				Helper(groups, combination, index + 1, results);
				combination[index] = null;
			}
		}
	}
}
