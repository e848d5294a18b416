using Selmerel.Core;
using Selmerel.Localization;
using System;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the Unary Operator.
    /// </summary>
    public class OqlUnaryOperator : OqlBase
    {
        /// <summary>
        /// Gets or Sets the  Operand expression for Unary operator.
        /// </summary>
        public OqlBase Operand;

        /// <summary>
        /// Gets or Sets the value of Unary operator.
        /// </summary>
        public OqlConstants Operator;

        /// <summary>
        ///  Gets or Sets the token of Unary operator.
        /// </summary>
        public string Token = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlUnaryOperator"/> class.
        /// </summary>
        /// <param name="oper"></param>
        /// <param name="operand"></param>
        public OqlUnaryOperator(OqlConstants oper, OqlBase operand)
        {
            Operator = oper;
            Operand = operand;
        }

        /// <summary>
        /// Verifies that the NOT operation is followed by NULL (NOT NULL) only, and sets the data type of the Unary operation.
        /// </summary>
        /// <param name="oql">The OQL document.</param>
        /// <exception cref="OqlTypeCheckingException">Thrown when data type corresponding to NOT operator is invalid.</exception>
        public override void TypeCheck(OqlDom oql)
        {
            // The operand is checked first, and its data type is passed up. Unary plus therefore
            // keeps the operand's type.
            Operand.TypeCheck(oql);
            DataType = Operand.DataType;

            if (Operator == OqlConstants.NOT)
            {
                // NOT is accepted only in the form "NOT NULL", which is the shape
                // OqlBinaryOperator expects on the right of IS.
                if (Operand.GetType() != typeof(OqlNullKeyword))
                {
                    throw new OqlTypeCheckingException(Localizable.Messages.NOTCanOnlyBeFollowedByNULLn.Text);
                }
            }
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">The Visitor implementing SelmerelQueryLanguage_Visitor interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // The operator is pushed while its operand is visited. The operator itself is visited
            // last.
            visitor.Push(this);
            Operand.Accept(visitor);
            visitor.Pop();
            visitor.VisitUnaryOperator(this);
        }

        /// <summary>
        /// Gets SqlDom that is compatible for this OQL block.
        /// </summary>
        /// <param name="oql">OQL Document.</param>
        /// <returns>SqlDom that is compatible for this OQL block.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            // Every operator other than NOT is mapped to unary plus.
            var operatorType = SqlUnaryOperatorType.Plus;
            if (this.Operator == OqlConstants.NOT)
            {
                operatorType = SqlUnaryOperatorType.Not;
            }

            return new SqlUnaryOperator()
            {
                Operator = operatorType,
                Expression = (SqlExpression)this.Operand.GetSqlDom(oql)
            };
        }

        /// <summary>
        /// Returns a string representing the current OqlUnaryOperator.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> value that represents the current OqlUnaryOperator.</returns>
        public override string ToString(string spaces)
        {
            // Token is empty by default, and the constructor does not set it, so this prints just
            // the operand unless the caller assigns Token.
            return Token + Operand;
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            Operand.AddToFamily(oql, type);
        }

        /// <summary>
        /// Gets the T-SQL from the Unary Operator.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns a string represening the T-SQL which corresponds to the Unary Operator.</returns>
        public override string GetSQL(OqlDom oql)
        {
            // For the "IS NOT NULL" shape with an empty Token, this gives only "NULL", and
            // OqlBinaryOperator writes the "not" itself.
            return Token + Operand.GetSQL(oql);
        }

        /// <summary>
        /// Return whether this unary operator has child object.
        /// </summary>
        /// <param name="model">data model.</param>
        /// <returns>True if the Unary has child else false</returns>
        public override bool HasChildObject(IDataModel model)
        {
            // Passes on the child-object check of its single operand.
            return Operand.HasChildObject(model);
        }
    }
}
