/*
 * Represents a join between a parent and child table taken from a FamilyTree, with name, alias and
 * key-column lookups delegated to the tree by query level. JoinList collects joins so that each
 * relationship appears once: adding a join for a relationship already listed settles the existing
 * entry's join type instead of adding a second entry.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Oql
{
	[Serializable]
	internal class Join
	{
		/// <summary>
		/// Stays an equi join when the single-argument constructor is used.
		/// </summary>
		public JoinType JoinType = JoinType.Equi;
		public FamilyTree Tree;

		public Join(FamilyTree tree)
		{
			Tree = tree;
		}

		public Join(FamilyTree tree, JoinType type)
		{
			Tree = tree;
			JoinType = type;
		}

		public IRelationship GetRelation() => Tree.Relationship;

		public string GetParentTableName(int level) => Tree.GetParentTable(level);

		public string GetChildTableName(int level) => Tree.GetChildTable(level);

		public string GetParentAlias(int level) => Tree.GetParentAlias(level);

		public string GetChildAlias(int level) => Tree.GetChildAlias(level);

		public TableInfo GetParentTableInfo(int level) => Tree.GetParentTableInfo(level);

		public TableInfo GetChildTableInfo(int level) => Tree.GetChildTableInfo(level);

		public string ToString(int level) => ToString(level, 0);

		public string ToString(int level, int indentLevel)
		{
			var returnValue = Common.GetTabs(indentLevel) + "Join <";
			returnValue += " ParentName : " + GetParentAlias(level) + "." + GetParentTableName(level);
			returnValue += " Child name : " + GetChildAlias(level) + "." + GetChildTableName(level);
			// Key pairs are listed by index, so parent column i is shown with child column i for
			// every key column the tree reports.
			for (var i = 0; i < GetColumnCount(); i++)
			{
				returnValue += "\n" + Common.GetTabs(indentLevel + 1) + "< ";
				returnValue += "ParentKey : " + GetParentColumn(level, i);
				returnValue += "  ChildKey : " + GetChildColumn(level, i);
				returnValue += " >";
			}

			returnValue += "\n>\n";

			return returnValue;
		}

		/// <summary>
		/// Two joins are equal when they have the same runtime type and the same tree instance; the
		/// join type is not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ((obj).GetType() != GetType()) return false;

			if (((Join) obj).Tree == Tree) return true;

			return false;
		}

		public override int GetHashCode() => base.GetHashCode();

		public int GetColumnCount() => Tree.GetColumnCount();

		public string GetChildColumn(int level, int index) => Tree.GetChildColumn(level, index);

		public string GetParentColumn(int level, int index) => Tree.GetParentColumn(level, index);

		public JoinType GetJoinType() => JoinType;
	}

	[Serializable]
	internal class JoinList : ArrayList
	{
		public void AddIfNotInList(Join toAdd)
		{
			foreach (Join tojoin in this)
			{
				// Matching is by relationship, not by tree, so joins from different trees over the
				// same relationship collapse into one entry.
				if (tojoin.GetRelation() == toAdd.GetRelation())
				{
					if (tojoin.JoinType == toAdd.JoinType)
						return;

					// An existing outer join is kept when an equi join arrives; in every other
					// differing case the entry takes the new type, e.g. Equi then ParentOuter
					// leaves ParentOuter, and ParentOuter then ChildOuter leaves ChildOuter.
					if (JoinTypeHigher(tojoin.JoinType, toAdd.JoinType))
						return;

					tojoin.JoinType = toAdd.JoinType;

					return;
				}
			}

			Add(toAdd);
		}

		/// <summary>
		/// True only when type1 is a parent or child outer join and type2 is Equi.
		/// </summary>
		private bool JoinTypeHigher(JoinType type1, JoinType type2)
		{
			if (type1 == JoinType.ParentOuter && type2 == JoinType.Equi ||
			    type1 == JoinType.ChildOuter && type2 == JoinType.Equi)
			{
				return true;
			}

			return false;
		}
	}
}
