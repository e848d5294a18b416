using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
	/// <summary>
	/// An OQL order by clause.
	/// </summary>
	public class OqlOrderByClause : OqlBase
	{

        public IEnumerable<OqlOrderIdentifier> Identifiers => List.List.Cast<OqlOrderIdentifier>();

	    public OqlOrderIdentifierList List = new OqlOrderIdentifierList();

		/// <summary>
		/// Type checks the order by clause.
		/// </summary>
		/// <param name="oql">The Oql context this oql clause resides in.</param>
		public override void TypeCheck(OqlDom oql)
		{
			List.TypeCheck(oql);

			// Make sure that an element does not appear multiple times in the
			// order by clause.
			var entriesHashed = new Dictionary<ObjectPath, int>();

			// Paths are compared with ObjectPath's Equals and GetHashCode. A second occurrence
			// throws even if its sort direction differs.
			foreach (OqlOrderIdentifier oqlIdentifier in List.List)
			{
				if (entriesHashed.ContainsKey(oqlIdentifier.Identifier.Path))
				{
					throw new OqlException(
						string.Format(
							Localizable.Messages.ElementP0AppearsMultipleTimesInOrderByClause.Text,
							oqlIdentifier.Identifier.Path));
				}
				entriesHashed.Add(oqlIdentifier.Identifier.Path, 1);
			}
		}

		/// <summary>
		/// Adds the order by clause to a family tree
		/// </summary>
		/// <param name="oql">The Oql context this oql clause resides in.</param>
		/// <param name="type">The type of the query element.</param>
		public override void AddToFamily(OqlDom oql, QueryElementType type)
		{
			List.AddToFamily(oql, type);
		}

		public override string GetSQL(OqlDom oql)
		{
			// A leading line break is included; the caller adds a trailing one.
			return "\nORDER BY " + List.GetSQL(oql);
		}

		public override void Accept(OqlVisitorBase visitor)
		{
			visitor.Push(this);
			// This visits List.List directly, because OqlOrderIdentifierList.Accept does nothing.
			foreach (var item in List.List)
			{
				((OqlBase)item).Accept(visitor);
			}
			visitor.Pop();
			visitor.VisitOrderByClause(this);
		}

		public override string ToString(string spaces)
		{
			return "order by " + List.ToString(spaces + "   ");
		}

        public override object GetSqlDom(OqlDom oql)
        {
            return new SqlOrderBy {Columns = (SqlOrderByColumnList)List.GetSqlDom(oql)};
        }
    }
}
