/*
 * Wraps an OqlExprList of order-by entries and passes type checking, family registration, SQL text
 * and OQL text on to it. OqlOrderByClause reads the inner list directly through the internal List
 * field.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public class OqlOrderIdentifierList : OqlBase
    {
        public override void TypeCheck(OqlDom oql)
        {
            List.TypeCheck(oql);
        }

        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            List.AddToFamily(oql, type);
        }

        public override void Accept(OqlVisitorBase visitor)
        {

        }

        internal OqlExprList List = new OqlExprList();

        public override string GetSQL(OqlDom oql)
        {
            return List.GetSQL(oql);
        }

        public override string ToString(string spaces)
        {
            return List.ToString(spaces);
        }

        public void Add(OqlBase item)
        {
            List.Add(item);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            SqlOrderByColumnList settings = new SqlOrderByColumnList();
            // Each item's DOM must be a SqlOrderByColumn, which OqlOrderIdentifier.GetSqlDom
            // produces, or the cast throws.
            settings.AddRange(List.Cast<OqlBase>().Select(expr => (SqlOrderByColumn)expr.GetSqlDom(oql)));
            return settings;
        }
    }
}
