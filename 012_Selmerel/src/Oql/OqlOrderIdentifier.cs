/*
 * Pairs one ordering identifier with a sort direction, which defaults to ascending, and renders it
 * as OQL text, SQL text or an order-by DOM column.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Oql
{
	public class OqlOrderIdentifier : OqlBase
	{
		public OqlIdentifier Identifier;
		public SortOrder SortOrder;

		public OqlOrderIdentifier(OqlIdentifier identifier)
		{
			Identifier = identifier;
			SortOrder = SortOrder.Ascending;
		}

		public OqlOrderIdentifier(OqlIdentifier identifier, SortOrder sortOrder)
		{
			Identifier = identifier;
			SortOrder = sortOrder;
		}

		public override void TypeCheck(OqlDom oql)
		{
			Identifier.TypeCheck(oql);
		}

		public override void Accept(OqlVisitorBase visitor)
		{
			// There is no Push/Pop here: the identifier is visited first, then
			// VisitOrderIdentifier runs.
			Identifier.Accept(visitor);
			visitor.VisitOrderIdentifier(this);
		}

		public override void AddToFamily(OqlDom oql, QueryElementType type)
		{
			Identifier.AddToFamily(oql, type);
		}

		public override string ToString(string spaces)
		{
			// Ascending prints nothing after the identifier and leaves a trailing space, as in "x
			// ", while descending gives "x DESC".
			var sortOrder = SortOrder == SortOrder.Descending ? "DESC" : string.Empty;
			return String.Format("{0} {1}", Identifier, sortOrder);
		}

        public override object GetSqlDom(OqlDom oql)
        {
            var col = (SqlColumn)Identifier.GetSqlDom(oql);
            // Only Name and TableAlias are copied into a new SqlColumn for the order-by entry.
            return new SqlOrderByColumn
                       {
                           Column = new SqlColumn{Name = col.Name, TableAlias = col.TableAlias},
                           IsDescending = (SortOrder == SortOrder.Descending)
                       };
        }

        public override string GetSQL(OqlDom oql)
		{
			var element = Identifier.GetSQL(oql);

			// Ascending and Descending append an explicit keyword, and any other SortOrder value
			// leaves the identifier's SQL unchanged.
			if (SortOrder == SortOrder.Ascending)
			{
				element = element + " ASC";
			}
			else if (SortOrder == SortOrder.Descending)
			{
				element = element + " DESC";
			}

			return element;
		}
	}
}
