using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the binary operation.
    /// </summary>
    public class OqlBinaryOperator : OqlBase
    {
        /// <summary>
        /// Gets or sets value indicating whether the Binary Operator contains "NOT".
        /// </summary>
        public bool HasNot;

        /// <summary>
        /// Gets or sets the left expression of Binary Operator.
        /// </summary>
        public OqlBase Left;
        /// <summary>
        /// Gets or Sets the Binary Operator value.
        /// </summary>
        public OqlConstants Operator;

        /// <summary>
        /// Gets or Sets the right expression of Binary Operator.
        /// </summary>
        public OqlBase Right;

        /// <summary>
        /// Gets or Sets the token of Binary Operator.
        /// </summary>
        public string Token;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlBinaryOperator"/> class.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="oper"></param>
        /// <param name="right"></param>
        /// <param name="token"></param>
        public OqlBinaryOperator(OqlBase left, OqlConstants oper, OqlBase right, string token)
        {
            Left = left;
            Right = right;
            Operator = oper;
            Token = token;
        }

        /// <summary>
        /// Sets the type of the Binary Operator.
        /// </summary>
        public SqlBinaryOperatorType OperatorType => GetBinaryOperator();

        /// <summary>
        /// Pairs an operator with its operand types and result type. The three type fields are left
        /// out of JSON serialization.
        /// </summary>
        public class TypeChecker
        {
            /// <summary>
            /// Gets or sets the left expression type.
            /// </summary>
            [JsonIgnore]
            public Type Left;

            /// <summary>
            /// Sets the Expression operator value.
            /// </summary>
            public OqlConstants Operator;

            /// <summary>
            /// Gets or sets the type of the expression result.
            /// </summary>
            [JsonIgnore]
            public Type Result;

            /// <summary>
            /// Gets or sets the right expression type.
            /// </summary>
            [JsonIgnore]
            public Type Right;

            /// <summary>
            /// Initializes a new instance of the <see cref="TypeChecker"/> class.
            /// </summary>
            /// <param name="oper"></param>
            /// <param name="left"></param>
            /// <param name="right"></param>
            /// <param name="result"></param>
            public TypeChecker(OqlConstants oper, Type left, Type right, Type result)

            {
                Operator = oper;
                Left = left;
                Right = right;
                Result = result;
            }
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">Visitor implementing SelmerelQueryLangauge_Visitor Interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // The operator is pushed while its operands are visited, so the visitor can see which
            // parent each operand belongs to. The operator itself is visited last.
            visitor.Push(this);
            Left.Accept(visitor);
            Right.Accept(visitor);
            visitor.Pop();
            visitor.VisitBinaryOperator(this);
        }

        /// <summary>
        /// Finds the type of operator.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // Both operands are checked first, so their DataType values are set before the checks
            // below look at Right.DataType.
            Left.TypeCheck(oql);
            Right.TypeCheck(oql);

            switch (Operator)
            {
                case OqlConstants.COMPARISON:
                case OqlConstants.EQUAL:
                    // EQUAL is folded into COMPARISON. From here on GetSQL and GetBinaryOperator
                    // tell the operators apart only by Token.
                    Operator = OqlConstants.COMPARISON;

                    DataType = typeof(bool);
                    break;
                case OqlConstants.LIKE:
                    // LIKE accepts an OqlConstant of any type, or any other expression typed as
                    // string. LIKE never sets DataType, so it stays at its previous value.
                    if (this.Right.GetType() != typeof(OqlConstant) && this.Right.DataType != typeof(string))
                    {
                        throw new OqlTypeCheckingException(string.Format(Localizable.Messages.TypeMismatchInExpressionForOperatorP0.Text, Operator));
                    }

                    break;
                case OqlConstants.IS:
                {
                    // Only a plain identifier may stand left of IS. An identifier wrapped in
                    // parentheses is also rejected.
                    if (Left.GetType() != typeof(OqlIdentifier))
                    {
                        throw new OqlTypeCheckingException(Localizable.Messages.ISMustBePrecededByAnElementn.Text);
                    }

                    // The right side of IS must be NULL, or a NOT unary, whose own type check
                    // allows only NULL after it.
                    if (Right.GetType() != typeof(OqlNullKeyword))
                    {
                        if (Right.GetType() == typeof(OqlUnaryOperator))
                        {
                            if (((OqlUnaryOperator)Right).Operator != OqlConstants.NOT)
                            {
                                throw new OqlTypeCheckingException(Localizable.Messages.ISMustBeFollowedByEitherNULLOrNOTNULLn.Text);
                            }
                        }
                        else
                        {
                            throw new OqlTypeCheckingException(Localizable.Messages.ISMustBeFollowedByEitherNULLOrNOTNULLn.Text);
                        }
                    }

                    DataType = typeof(bool);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a string that represents the current OqlBinary Operator.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> that represents the Expression.</returns>
        public override string ToString(string spaces)
        {
            return string.Format("{0} {1} {2}", Left, Token, Right);
        }

        /// <summary>
        /// Gets the intermediary dom of the binary expression.
        /// </summary>
        /// <param name="oql">Source OQL document.</param>
        /// <returns>Dom for binary expression.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            return new SqlBinaryOperator()
            {
                Operator = this.GetBinaryOperator(),
                Left = (SqlExpression)this.Left.GetSqlDom(oql),
                Right = (SqlExpression)this.Right.GetSqlDom(oql),
                EncloseInParentheses = this.Left.HasChildObject(oql.Model) || this.Right.HasChildObject(oql.Model)
            };
        }

        /// <summary>
        /// Gets the corresponding SQL binary operator based on the OQL constant.
        /// </summary>
        /// <returns>Equivalent SQL binary operator.</returns>
        /// <exception cref="CPException"></exception>
        private SqlBinaryOperatorType GetBinaryOperator()
        {
            switch (Operator)
            {
                case OqlConstants.COMPARISON:
                case OqlConstants.EQUAL:
                    return GetComparison();
                case OqlConstants.LIKE:
                    return HasNot ? SqlBinaryOperatorType.NotLike : SqlBinaryOperatorType.Like;
                case OqlConstants.AND:
                    return SqlBinaryOperatorType.And;
                case OqlConstants.OR:
                    return SqlBinaryOperatorType.Or;
                case OqlConstants.IS:
                    return HasNot ? SqlBinaryOperatorType.IsNot : SqlBinaryOperatorType.Is;
            }

            // AND and OR are mapped here, but any other operator constant throws.
            throw new CPException(string.Format(Localizable.Messages.InvalidComparisonOperatorP0.Text, Operator));
        }

        /// <summary>
        /// Gets the corresponding SQL comparison operator based on the token value.
        /// </summary>
        /// <returns>Equivalent SQL comparison operator.</returns>
        /// <exception cref="CPException"></exception>
        private SqlBinaryOperatorType GetComparison()
        {
            // The token is matched in upper case, so "is" and "IS" both map. Symbol tokens are not
            // affected.
            switch (Token.ToUpper())
            {
                case "=":
                    return SqlBinaryOperatorType.Equal;
                case "<":
                    return SqlBinaryOperatorType.LessThan;
                case "<=":
                    return SqlBinaryOperatorType.LessThanOrEqual;
                case ">":
                    return SqlBinaryOperatorType.GreaterThan;
                case ">=":
                    return SqlBinaryOperatorType.GreaterThanEqual;
                case "<>":
                case "!=":
                    return SqlBinaryOperatorType.NotEqual;
                case "IS":
                    return HasNot ? SqlBinaryOperatorType.IsNot : SqlBinaryOperatorType.Is;
            }

            throw new CPException(string.Format(Localizable.Messages.InvalidComparisonOperatorP0.Text, Token));
        }

        /// <summary>
        /// Gets the T-SQL from the Binary Operator.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns the T-SQL that belongs to the Binary Operator.</returns>
        public override string GetSQL(OqlDom oql)
        {
            var sql = "";

            switch (Operator)
            {
                case OqlConstants.COMPARISON:
                case OqlConstants.LIKE:
                case OqlConstants.IS:

                    // In this version a DateTime identifier on the left gets no special handling:
                    // it produces the same SQL as the general path below. The length check that
                    // follows only skips a second copy.
                    if (Operator == OqlConstants.COMPARISON && Left.DataType == typeof(DateTime) && Left.GetType() == typeof(OqlIdentifier))
                    {
                        sql += Left.GetSQL(oql);
                    }

                    // This is worked out before any SQL is built, because it decides whether
                    // closing brackets are added at the end.
                    var hasChildObjects = Left.HasChildObject(oql.Model) || Right.HasChildObject(oql.Model);

                    if (sql.Length == 0)
                    {
                        sql += Left.GetSQL(oql);
                    }

                    sql += " ";

                    // "= null" is written as "is NULL" and "<> null" or "!= null" as "is not
                    // NULL", because a SQL comparison with NULL is never true.
                    if (Token == "=" && OqlConstants.COMPARISON == Operator && Right.GetType() == typeof(OqlNullKeyword))
                    {
                        sql += "is ";
                    }
                    else if (Token == "<>" || Token == "!=")
                    {
                        if (OqlConstants.COMPARISON == Operator && Right.GetType() == typeof(OqlNullKeyword))
                        {
                            sql += "is not";
                        }
                        else
                        {
                            // "!=" is always written as "<>".
                            sql += "<>";
                        }
                    }
                    else if (Operator == OqlConstants.IS)
                    {
                        // IS keeps its original token, and NOT goes after it: "x IS not NULL".
                        sql += Token;

                        if (HasNot)
                        {
                            sql += " not";
                        }
                    }
                    else
                    {
                        if (HasNot)
                        {
                            // Other operators get NOT in front of the token: "x not LIKE 'a%'".
                            sql += "not ";
                        }

                        sql += Token;
                    }

                    sql += " ";

                    sql += Right.GetSQL(oql);

                    if (hasChildObjects)
                    {
                        // Closes every bracket left open in the whole expression so far, including
                        // any opened by the operand SQL for related objects.
                        sql += GetClosingBrackets(sql);
                    }

                    break;

                case OqlConstants.AND:
                case OqlConstants.OR:

                    sql += Left.GetSQL(oql);
                    // AND and OR operands are joined with a line break. No brackets are added;
                    // grouping comes only from OqlParantheses nodes.
                    sql += " \n ";
                    sql += Token;
                    sql += " ";
                    sql += Right.GetSQL(oql);

                    break;
            }

            return sql;
        }

        /// <summary>
        ///  Determines whether Left or Right expression or both has the child object.
        /// </summary>
        /// <param name="model">Data Model.</param>
        /// <returns>"True" a <see cref="bool"/> value that indicates whether the Binary Operator has a child object or not.</returns>
        public override bool HasChildObject(IDataModel model)
        {
            // A logical operator reports no child object itself, so each comparison beneath it
            // closes its own brackets, and they are not closed a second time.
            if (Operator ==OqlConstants.AND || Operator == OqlConstants.OR)
            {
                return false;
            }

            return Left.HasChildObject(model) || Right.HasChildObject(model);
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the paths.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // Both operands are registered with the same query element type.
            Left.AddToFamily(oql, type);
            Right.AddToFamily(oql, type);
        }
    }
}
