/*
 * Models the select list with its count, distinct and star flags, or a single variable in place of
 * the elements. Only @@IDENTITY is accepted as that variable, and it is checked when the node is
 * visited.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Oql
{
	public class OqlSelect : OqlBase
	{
		public OqlElements Elements;
		public bool IsCount;
		public bool IsDistinct;
		public bool IsStar;
		public string Variable;

		public OqlSelect()
		{
			Elements = new OqlElements();
			IsDistinct = false;
		}

		public override void TypeCheck(OqlDom oql)
		{
			Elements.TypeCheck(oql);
		}

		public override void Accept(OqlVisitorBase visitor)
		{
			// A variable select is validated and visiting stops there: the elements are not
			// visited and VisitSelect is not called.
			if (!String.IsNullOrWhiteSpace(Variable))
			{
				ValidateVariable();
				return;
			}
			visitor.Push(this);
			Elements.Accept(visitor);
			visitor.Pop();
			visitor.VisitSelect(this);
		}

		private void ValidateVariable()
		{
			// ToUpper makes the comparison ignore case.
			if (Variable.ToUpper() != "@@IDENTITY")
			{
				throw new OqlException($"Invalid variable <{Variable}>.");
			}
		}

		public override string ToString(string spaces)
		{
            if (String.IsNullOrWhiteSpace(Variable))
			    return "select " + Elements.ToString(spaces + "   ");
			return "select " + Variable;
		}

		public override string GetSQL(OqlDom oql)
		{
			// The text carries neither DISTINCT nor the variable; IsDistinct reaches only the SQL
			// DOM.
			return "SELECT " + Elements.GetSQL(oql);
		}

        public override object GetSqlDom(OqlDom oql)
        {
            // Distinct follows the IsDistinct flag.
            return new SqlSelect
                       {
                           Distinct = new SqlDistinct {IsDistinct = IsDistinct},
                           SelectItems = (SqlSelectItemList)Elements.GetSqlDom(oql)
                       };
        }

		public override void AddToFamily(OqlDom oql, QueryElementType type)
		{
			Elements.AddToFamily(oql, type);
		}
	}
}
