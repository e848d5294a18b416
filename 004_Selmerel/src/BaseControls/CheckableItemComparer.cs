/*
 * Orders checkable items by Text with case-insensitive ordinal comparison, placing null items
 * before all non-null ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.BaseControls
{
	public class CheckableItemComparer : IComparer<CheckableItem>
	{
		public int Compare(CheckableItem x, CheckableItem y)
		{
			if (ReferenceEquals(x, y)) return 0;
			if (x == null) return -1;
			if (y == null) return 1;

			return string.Compare(x.Text, y.Text, StringComparison.OrdinalIgnoreCase);
		}
	}
}
