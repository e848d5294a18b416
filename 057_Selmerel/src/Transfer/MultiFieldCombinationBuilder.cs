/*
 * Enumerates every combination of the given names, keeping input order, with sizes from two up to
 * maxSize, as candidates for a multi-field primary key. For A, B, C and maxSize 3 it returns
 * [A,B], [A,C], [B,C] and [A,B,C].
 */
using Selmerel.Transfer.Workflow;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class MultiFieldCombinationBuilder
	{
		public MultiFieldCombinationBuilder()
		{
		}

		public IEnumerable<string[]> CreateCombinationsForMultipleFieldPrimaryKey(int maxSize,
			IEnumerable<string> items)
		{
			IEnumerable<string[]> CreateCombinationsImp(IReadOnlyList<string> array, int size)
			{
				List<string[]> combinations = new List<string[]>();
				GenerateCombinations(array, size, 0, new string[size], combinations);
				return combinations;
			}

			void GenerateCombinations(IReadOnlyList<string> array, int size, int startIndex, string[] currentCombo,
				List<string[]> combos)
			{
				if (size == 0)
				{
					// currentCombo is one shared buffer, so each finished combination is copied
					// before it is stored.
					combos.Add(currentCombo.ToArray());
					return;
				}

				// The bound leaves enough items to fill the remaining slots; sizes above the item
				// count, or a maxSize below two, produce nothing.
				for (int i = startIndex; i <= array.Count - size; i++)
				{
					currentCombo[currentCombo.Length - size] = array[i];
					GenerateCombinations(array, size - 1, i + 1, currentCombo, combos);
				}
			}

			List<string[]> fullCombinations = new List<string[]>();

			string[] array = items.ToArray();

			for (int i = 2; i <= maxSize; i++)
			{
				var combinations = CreateCombinationsImp(array, i);
				fullCombinations.AddRange(combinations);
			}

			return fullCombinations;
		}
	}
}
