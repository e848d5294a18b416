using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the existing clause in Oql.
    /// </summary>
    public class OqlExistsClause : OqlBase
    {
        /// <summary>
        /// Gets or Sets the NotExists property to check if it exists or not.
        /// </summary>
        public bool NotExists;

        /// <summary>
        /// Gets or Sets the OqlQuery.
        /// </summary>
        public OqlQuery Query;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlExistsClause" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        public OqlExistsClause(OqlQuery query)
        {
            Query = query;
            NotExists = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlExistsClause" /> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="notExists"></param>
        public OqlExistsClause(OqlQuery query, bool notExists)
        {
            Query = query;
            NotExists = notExists;
        }

        /// <summary>
        /// Verifies the OQL Document and assigns a Binary Datatype to the existing query.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // EXISTS always yields bool.
            DataType = typeof(bool);

            // initializing a new oql for existing clause.
            OqlDom sub = new OqlDom(Query, oql);
            // The subquery gets its own document, chained to the outer one, and is registered on
            // it before type checking. The later SQL and family-tree calls use that stored
            // document (Query.OqlDom), not the outer oql.
            oql.Subqueries.Add(sub);
            Query.TypeCheck(sub);
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">Visitor implementing SelmerelQueryLanguage_Visitor Interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.Push(this);
            Query.Accept(visitor);
            visitor.Pop();
            visitor.VisitExistsClause(this);
        }

        /// <summary>
        /// Returns the string to represent the ExistClause.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string" /> value that represents the ExistClause.</returns>
        public override string ToString(string spaces)
        {
            string sql = string.Empty;

            if (NotExists)
            {
                // " not " comes before the keyword, giving " not exists ( ... )".
                sql += " not ";
            }

            sql += "exists ( ";
            // The subquery is indented three spaces deeper than this clause.
            sql += Query.ToString(spaces + "   ");
            sql += " )";

            return sql;
        }

        /// <summary>
        /// Gets the T-SQL of the Within Query.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns a string which corresponds to  the T-SQL of the Within Query .</returns>
        public override string GetSQL(OqlDom oql)
        {
            string sql = "";

            if (NotExists)
            {
                // A leading space keeps the keyword apart from whatever text comes before it.
                sql += " NOT";
            }

            sql += " EXISTS (";
            // The subquery is rendered against its own document, which TypeCheck created. GetSQL
            // before TypeCheck has no document to use.
            sql += Query.GetSQL(Query.OqlDom);
            sql += ") ";

            return sql;
        }

        /// <summary>
        /// Generates a generic SqlDom element which corresponds to the Existing Oql Query.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        public override object GetSqlDom(OqlDom oql)
        {
            var existsCondition = new SqlExists
            {
                IsNot = this.NotExists,
                ExistsQuery = (SqlQuery)this.Query.GetSqlDom(this.Query.OqlDom)
            };

            return existsCondition;
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // The subquery's paths go into its own family tree, not into the outer one.
            Query.AddToFamily(Query.OqlDom, type);
        }
    }
}
