/*
 * Holds the comma-separated expressions of a select list and passes type checking, family
 * registration and visiting on to its OqlExprList.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public class OqlElements : OqlBase
    {
        public override void TypeCheck(OqlDom oql)
        {
            List.TypeCheck(oql);
        }

        /// <summary>
        /// Each item after the first gets a comma before it, plus a line break when its index is
        /// even. Items a to e give "a,b,\nc,d,\ne", and an empty list gives an empty string.
        /// </summary>
        public override string GetSQL(OqlDom oql)
        {
            var result = string.Empty;

            for (var index = 0; index < List.Count; index++)
            {
                if (index != 0)
                {
                    result += ",";

                    if ((index % 2) == 0)
                    {
                        result += "\n";
                    }
                }

                result += List[index].GetSQL(oql);
            }

            return result;
        }

        public OqlExprList List = new OqlExprList();

        public override string ToString(string spaces)
        {
            return List.ToString(spaces);
        }

        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            List.AddToFamily(oql, type);
        }

        public void Add(OqlBase item)
        {
            List.Add(item);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            SqlSelectItemList settings = new SqlSelectItemList();
            // Each item's SQL DOM must be a SqlSelectItem, or the cast throws.
            settings.AddRange(List.Cast<OqlBase>().Select(expr => (SqlSelectItem)expr.GetSqlDom(oql)));
            return settings;
        }

		public override void Accept(OqlVisitorBase visitor)
		{
			// Items are visited in list order inside Push/Pop, and VisitElements runs after the
			// pop.
			visitor.Push(this);
			foreach (var item in List)
			{
				((OqlBase) item).Accept(visitor);
			}
			visitor.Pop();
			visitor.VisitElements(this);
		}

    }
}
