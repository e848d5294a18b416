using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// An OQL group by clause.
    /// </summary>
    public class OqlGroupByClause : OqlBase
    {
        /// <summary>
        /// Type checks the group by clause.
        /// </summary>
        /// <param name="oql">The Oql context this oql clause resides in.</param>
        public override void TypeCheck(OqlDom oql)
        {
            List.TypeCheck(oql);
        }

        /// <summary>
        /// Adds the group by clause to a family tree
        /// </summary>
        /// <param name="oql">The Oql context this oql clause resides in.</param>
        /// <param name="type">The type of the query element.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            List.AddToFamily(oql, type);
        }

        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.Push(this);
            // Group items are visited inside Push/Pop, and this node is visited after them.
            foreach (var item in List)
            {
                ((OqlBase) item).Accept(visitor);
            }
            visitor.Pop();
            visitor.VisitGroupByClause(this);
        }

        public override string GetSQL(OqlDom oql)
        {
            return "GROUP BY " + List.GetSQL(oql);
        }

        public OqlExprList List = new OqlExprList();

        public override string ToString(string spaces)
        {
            // Unlike the other clauses, this one prefixes the indentation itself.
            return spaces + "group by " + List.ToString(spaces + "   ");
        }

        public override object GetSqlDom(OqlDom oql)
        {
            var sqlGroupBy = new SqlGroupBy();
            // Each item must build an SqlExpression, or the cast throws.
            foreach (OqlBase item in List)
                sqlGroupBy.Columns.Add((SqlExpression)item.GetSqlDom(oql));
            return sqlGroupBy;
        }
    }
}
