/*
 * Represents an identifier limited to a time period and turns it into a half-open date range test:
 * start inclusive, end exclusive. OqlTimePeriod supplies the bounds, as a SQL format string with a
 * {0} slot for GetSQL or as a two-element constant array for GetSqlDom. GetSQL splits the
 * identifier's SQL into a leading prefix and its last whitespace-free token, then puts that token
 * into the period's format.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public class OqlDuring : OqlBase
	{
        public OqlDuring(OqlIdentifier identifier, OqlTimePeriod right)
        {
            Identifier = identifier;
            TimePeriod = right;
        }

        public override void TypeCheck(OqlDom oql)
        {
            Identifier.TypeCheck(oql);
            TimePeriod.TypeCheck(oql);
            if (Identifier == null)
            {
                throw new OqlTypeCheckingException(Selmerel.Localization.Localizable.Messages.LeftOfduringOperatorMustBeAnIdentifier.Text);
            }
        }

        public override void Accept(OqlVisitorBase visitor)
        {
            // Children are visited between Push and Pop, identifier first and period second, and
            // VisitDuring runs last, after the pop.
            visitor.Push(this);
            Identifier.Accept(visitor);
            TimePeriod.Accept(visitor);
            visitor.Pop();

            visitor.VisitDuring(this);
        }

        public override string GetSQL(OqlDom oql)
        {
            var identifierSQL = Identifier.GetSQL(oql);

            // Example: if identifierSQL were "a b.c", element is "b.c" and the prefix kept is "a
            // ", so the result is "a b.c >= start and b.c < end ".
            var element = GetElementPath(identifierSQL);
            // identifierSQL ends with element; the substring removes it from the end, keeping
            // the preceding text.
            identifierSQL = identifierSQL.Substring(0, identifierSQL.Length - element.Length);

            var format = TimePeriod.GetSQL(oql);

            identifierSQL += string.Format(format, element);

            return identifierSQL;
        }

        /// <summary>
        /// Walks backward from the end, prepending characters until it meets whitespace. With no
        /// whitespace the whole string is returned, and an empty string gives an empty result.
        /// </summary>
        private string GetElementPath(string strQry)
        {
            var name = string.Empty;
            for (var i = strQry.Length - 1; i >= 0; i--)
            {
                if (Char.IsWhiteSpace(strQry[i]))
                {
                    break;
                }
                name = strQry[i] + name;
            }
            return name;
        }

        public override object GetSqlDom(OqlDom oql)
        {
            SqlConstant[] time = (SqlConstant[]) TimePeriod.GetSqlDom(oql);
            // Builds (identifier >= time[0]) AND (identifier < time[1]), calling
            // Identifier.GetSqlDom once for each comparison.
            SqlBinaryOperator start = new SqlBinaryOperator
                                          {
                                              Left = Identifier.GetSqlDom(oql) as SqlExpression, Right = time[0], 
                                              Operator = SqlBinaryOperatorType.GreaterThanEqual
                                          };
            SqlBinaryOperator end = new SqlBinaryOperator
                                        {
                                            Left = Identifier.GetSqlDom(oql) as SqlExpression, Right = time[1], 
                                            Operator = SqlBinaryOperatorType.LessThan
                                        };
            return new SqlBinaryOperator
                       {Left = start, Right = end, Operator = SqlBinaryOperatorType.And};
        }

        public override string ToString(string spaces)
        {
            return string.Format("{0} during {1}\n", Identifier, TimePeriod);
        }

        public OqlIdentifier Identifier;

        public OqlTimePeriod TimePeriod;
	}
}
