/*
 * Wraps a FamilyTree as a query column whose table, column and alias lookups are all delegated to
 * the tree for a given level. ColumnList keeps such columns without repeats, where two columns
 * count as the same when they have the same runtime type and share one tree instance.
 */
using System;
using System.Collections;

namespace Selmerel.Oql
{
	[Serializable]
	internal class Column
	{
		public bool IsFromPreviousLevel;
		public FamilyTree Tree;

		public Column(FamilyTree tree)
		{
			IsFromPreviousLevel = false;
			Tree = tree;
		}

		public Column(FamilyTree tree, bool isFromPreviousLevel)
		{
			Tree = tree;
			IsFromPreviousLevel = isFromPreviousLevel;
		}

		public string GetTable(int level) => Tree.GetTable(level);

		public string GetColumn(int level) => Tree.GetColumn(level);

		public string GetTableAlias(int level) => Tree.GetTableAlias(level);

		public string GetColumnAlias(int level) => Tree.GetColumnAlias(level);

		public virtual string ToString(int level) => ToString(level, 0);

		public virtual string ToString(int level, int indentLevel)
		{
			var returnValue = Common.GetTabs(indentLevel) + "Column <";
			returnValue += GetTableAlias(level) + "." + GetTable(level);
			returnValue += "." + GetColumn(level);
			returnValue += "\tAlias : ";
			returnValue += GetColumnAlias(level);
			returnValue += "\tSeqNo : " + Tree.OutputSequence + "Level : " + Tree.Level;
			returnValue += ">\n";

			return returnValue;
		}

		public bool Equal(object obj)
		{
			// Identity rests on the exact runtime type and the tree reference only, so two columns
			// over one tree that differ only in IsFromPreviousLevel are equal; obj must not be
			// null.
			if (obj.GetType() != GetType())
				return false;

			var column = (Column) obj;

			return Tree == column.Tree;
		}
	}

	[Serializable]
	internal class ColumnList : ArrayList
	{
		public void AddIfNotInList(Column toAdd)
		{
			foreach (var c in this)
			{
				// Linear scan using Equal; the column already in the list wins and a later one
				// with the same tree is dropped, along with its IsFromPreviousLevel value.
				if ((c as Column).Equal(toAdd))
					return;
			}

			Add(toAdd);
		}
	}
}
