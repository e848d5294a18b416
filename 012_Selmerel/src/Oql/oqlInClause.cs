using Selmerel.Core;
using System;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the InList.
    /// </summary>
    public class OqlInClause : OqlBase
    {
        /// <summary>
        /// Gets or sets the Non oql identifier.
        /// </summary>
        public OqlIdentifier Identifier;

        /// <summary>
        /// Gets or sets the list.
        /// </summary>
        public OqlList InList;

        /// <summary>
        /// Indicates whether not or not InList.
        /// </summary>
        public bool NotIn;

        /// <summary>
        /// Constructor for in oql list.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="expr">The expression.</param>
        /// <param name="notIn">Indicates Not In condition.</param>
        public OqlInClause(OqlIdentifier identifier, OqlList expr, bool notIn = false)
        {
            // The list may hold any expressions. Only the identifier is registered in the family
            // tree.
            Identifier = identifier;
            InList = expr;
            NotIn = notIn;
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">Visitor implementing SelmerelQueryLanguage_Visitor Interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // The identifier and then the list are visited while this node is pushed. The node
            // itself is visited last.
            visitor.Push(this);
            Identifier.Accept(visitor);
            InList.Accept(visitor);
            visitor.Pop();
            visitor.VisitInClause(this);
        }

        /// <summary>
        /// Verifies and sets the data type of the Inlist.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // IN always yields bool. The list items are not checked against the identifier's type.
            DataType = typeof(bool);

            Identifier.TypeCheck(oql);
            InList.TypeCheck(oql);
        }

        /// <summary>
        /// Returns a string that represents the current OqlFunction.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> value that represents the current OqlFunction.</returns>
        public override string ToString(string spaces)
        {
            // No space is added before "in", because the identifier's ToString already ends with
            // one.
            return Identifier + "in ( " + InList + " )";
        }

        /// <summary>
        /// Gets the T-SQL of the Identifier with the In Clause.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        /// <returns>Returns the T-SQL string corresponding to the IN Clause.</returns>
        public override string GetSQL(OqlDom oql)
        {
            string sql;

            // A DateTime column is reduced to its date part on providers other than Excel and Jet,
            // so the list values are compared with midnight dates.
            if (Identifier.DataType == typeof(DateTime) && Identifier.GetType() == typeof(OqlIdentifier))
            {
                sql = GetDateString(Identifier.GetSQL(oql), oql);
            }
            else
            {
                sql = Identifier.GetSQL(oql);
            }
            sql += NotIn ? " NOT IN " : " IN ";
            sql += "(";
            // An empty list makes OqlExprList.GetSQL throw, so an IN clause needs at least one
            // item.
            sql += InList.GetSQL(oql);
            sql += ")";

            // Only the identifier decides whether brackets are closed, because the list items are
            // not checked.
            if (HasChildObject(oql.Model))
            {
                sql += GetClosingBrackets(sql);
            }

            return sql;
        }

        /// <summary>
        /// Gets the intermediary dom of the In clause.
        /// </summary>
        /// <param name="oql">Host OQL document.</param>
        /// <returns>Intermediary dom.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            return new SqlBinaryOperator()
            {
                Operator = NotIn ? SqlBinaryOperatorType.NotIn : SqlBinaryOperatorType.In,
                Left = (SqlExpression)this.Identifier.GetSqlDom(oql),
                Right = (SqlExpression)this.InList.GetSqlDom(oql)
            };
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // The list items are not registered in the family tree, so identifiers inside the IN
            // list are not resolved there.
            Identifier.AddToFamily(oql, type);
        }

        /// <summary>
        /// Checks whether the IN Clause has a child object or not.
        /// </summary>
        /// <param name="model">The Data Model.</param>
        /// <returns>Returns a <see cref="bool"/> value indicating whether the IN Clause has a child object or not.</returns>
        public override bool HasChildObject(IDataModel model)
        {
           // Only the identifier is checked for a child object.
           return Identifier.HasChildObject(model);
        }
    }
}
