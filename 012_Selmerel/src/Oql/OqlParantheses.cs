using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the parentheses in the oqlQuery.
    /// </summary>
    public class OqlParantheses : OqlBase
    {
        /// <summary>
        /// Gets or Sets the expression the oqlparantheses.
        /// </summary>
        public OqlBase Expression;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlParantheses"/> class.
        /// </summary>
        /// <param name="expr">The expression.</param>
        public OqlParantheses(OqlBase expr)
        {
            // Only the bracket nodes themselves are added. Closing brackets for related objects
            // come from the comparison inside.
            Expression = expr;
        }

        /// <summary>
        /// Verifies the type of the oql and sets its data type.
        /// </summary>
        /// <param name="oql">The oql.</param>
        public override void TypeCheck(OqlDom oql)
        {
            Expression.TypeCheck(oql);
            // The inner expression's type is passed up unchanged.
            DataType = Expression.DataType;
        }

        /// <summary>
        /// Returns a string that represents the current OqlParantheses.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> value that represents the current OqlParantheses.</returns>
        public override string ToString(string spaces)
        {
            return "( " + Expression + " )";
        }

        /// <summary>
        /// Accepts the visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // The visitor is not pushed, so nodes inside see the enclosing parent as their parent.
            // The brackets are visited after their content.
            Expression.Accept(visitor);
            visitor.VisitParentheses(this);
        }

        /// <summary>
        /// Gets the T-SQL.
        /// </summary>
        /// <param name="oql">The oql.</param>
        /// <returns>Returns a string that represents the T-SQL.</returns>
        public override string GetSQL(OqlDom oql)
        {
            // The brackets are always written, whatever the inner expression is.
            string sql = "( " + Expression.GetSQL(oql) + " )";

            return sql;
        }

        /// <summary>
        /// Adds to family.
        /// </summary>
        /// <param name="oql">The OQL.</param>
        /// <param name="type">The type.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            Expression.AddToFamily(oql, type);
        }

        /// <summary>
        /// Determines whether the specified model has a child object.
        /// </summary>
        /// <param name="model">The Data Model.</param>
        /// <returns> A <see cref="bool"/> value that determines whether the specified model has a child object or not.</returns>
        public override bool HasChildObject(IDataModel model)
        {
            // Passes on the child-object check of the inner expression.
            return Expression.HasChildObject(model);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            // This casts to SqlBase rather than SqlExpression, so inner nodes that give other SQL
            // dom types are also accepted.
            return new SqlParantheses()
            {
                Expression = (SqlBase)this.Expression.GetSqlDom(oql)
            };
        }
    }
}
