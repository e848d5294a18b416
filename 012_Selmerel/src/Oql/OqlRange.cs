using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the between operator that has been used in order to verify if a range of values lies between two ranges.
    /// </summary>
    public class OqlRange : OqlBase
    {
        /// <summary>
        /// Gets or Sets the first part of the Between Operatrator.
        /// </summary>
        public OqlIdentifier Element;

        /// <summary>
        /// Gets or Sets the element after the first part of the Between Operator.
        /// </summary>
        public OqlConstant From;

        /// <summary>
        /// Gets or Sets the property that determines whether the operator has a "NOT" condition or not.
        /// </summary>
        public bool HasNot;

        /// <summary>
        /// The last part of the range.
        /// </summary>
        public OqlConstant To;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlRange"/> class.
        /// </summary>
        /// <param name="element">The first part of the Between Operatrator.</param>
        /// <param name="from">The element after the first part of the Between Operator.</param>
        /// <param name="to">The last part of the range.</param>
        public OqlRange(OqlIdentifier element, OqlBase from, OqlBase to)
        {
            Element = element;
            // The bounds must be constants. Any other expression makes these casts throw while the
            // parse tree is being built.
            From = (OqlConstant)from;
            To = (OqlConstant)to;
        }

        /// <summary>
        /// Verifies whether the ranges are valid and sets the data type.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // BETWEEN leaves DataType null even when the check passes, unlike the other
            // conditions, which set bool.
            DataType = null;

            Element.TypeCheck(oql);
            From.TypeCheck(oql);
            To.TypeCheck(oql);

            // Is this range valid
            if (Element.DataType == null)
            {
                throw new OqlTypeCheckingException(string.Format(Localizable.Messages.InvalidElementP0.Text, Element));
            }
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">Visitor implementing SelmerelQueryLanguage_Visitor Interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.Push(this);
            Element.Accept(visitor);
            From.Accept(visitor);
            To.Accept(visitor);
            visitor.Pop();
            visitor.VisitRange(this);
        }

        /// <summary>
        /// Gets the T-SQL of the Between Operator.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns the T-SQL for the Between Operator.</returns>
        public override string GetSQL(OqlDom oql)
        {
            var sql = "";

            if (Element.DataType == typeof(DateTime) && Element.GetType() == typeof(OqlIdentifier))
            {
                // A DateTime column is cut to its date part on providers other than Excel and Jet,
                // so the bounds act on whole days.
                sql += GetDateString(Element.GetSQL(oql), oql);
            }
            else
            {
                sql += Element.GetSQL(oql);
            }

            if (HasNot)
            {
                sql += " NOT";
            }

            sql += " BETWEEN ";
            // The bounds are raw constant tokens, so they must already be valid SQL literals,
            // including quotes.
            sql += From.GetSQL(oql);
            sql += " AND ";
            sql += To.GetSQL(oql);

            // Constants never report a child object, so only the element decides whether brackets
            // are closed.
            if (HasChildObject(oql.Model))
            {
                sql += GetClosingBrackets(sql);
            }

            return sql;
        }

        /// <summary>
        /// Returns a string that represents the current OqlRange.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string" /> value that represents the current OqlRange.</returns>
        public override string ToString(string spaces)
        {
            // This form ends with a period and is meant for display only.
            return Element + (HasNot ? " not " : string.Empty) + "between " + From + " and " + To + ".";
        }

        /// <summary>
        /// Gets the intermediary dom of the between range.
        /// </summary>
        /// <param name="oql">Host OQL Document.</param>
        /// <returns>Intermediary dom.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            var betweenRange = new SqlBetween()
            {
                IsNot = HasNot,
                Expression = (SqlExpression)this.Element.GetSqlDom(oql),
                From = (SqlExpression)this.From.GetSqlDom(oql),
                To = (SqlExpression)this.To.GetSqlDom(oql)
            };

            return betweenRange;
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // Constants use the base no-op, so only the element adds paths.
            Element.AddToFamily(oql, type);
            From.AddToFamily(oql, type);
            To.AddToFamily(oql, type);
        }

        /// <summary>
        /// Checks whether the range has a child object or not.
        /// </summary>
        /// <param name="model">The Data Model.</param>
        /// <returns>Returns a <see cref="bool"/> value indicating whether the range has a child object or not.</returns>
        public override bool HasChildObject(IDataModel model)
        {
            return Element.HasChildObject(model) || From.HasChildObject(model) || To.HasChildObject(model);
        }
    }
}
