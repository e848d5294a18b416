/*
 * Parse-tree value nodes. OqlValue holds raw value text. OqlValueList pairs a list of identifiers
 * with an expression list and is used as the name and value list of INSERT and UPDATE.
 * OqlParameter holds a parameter name with no value text.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    public abstract class OqlValue : OqlBase
    {
        protected OqlValue(string value = null)
        {
            Value = value;
        }

        public string Value;
    }

    /// <summary>
    /// Names and Values are matched by position; Names[i] receives Values[i].
    /// </summary>
    public class OqlValueList : OqlBase
    {
        public OqlList Names;
        public OqlExprList Values;
        public bool NameValuePairs;

        public OqlValueList(OqlList names, OqlExprList values, bool nameValuePairs)
        {
            Names = names;
            Values = values;
            NameValuePairs = nameValuePairs;
        }

        /// <summary>
        /// Only the names are checked here, not the expressions. Each name must resolve to an
        /// element of the context's current base meta, compared by instance. Example: an identifier
        /// that resolves to a table, or to an element of a joined object, raises InvalidIdentifier.
        /// </summary>
        public override void TypeCheck(OqlDom oql)
        {
            foreach (OqlIdentifier identifier in Names.List)
            {
                identifier.TypeCheck(oql);
                if (!identifier.Path.IsElement || identifier.Path.Meta != oql.Context.BaseMeta)
                    throw new OqlException(string.Format(Localizable.Messages.InvalidIdentifierP0.Text,identifier.Path));
            }
        }

        public override string GetSQL(OqlDom oql)
        {
            return string.Empty;
        }

        public override string ToString(string spaces)
        {
            return string.Empty;
        }

        public override void Accept(OqlVisitorBase visitor)
        {
        }

        public override object GetSqlDom(OqlDom oql)
        {
            throw new System.NotImplementedException();
        }
    }
    
    public class OqlParameter:OqlValue
    {
        public string ParameterName;

        /// <summary>
        /// Passes null to the base, so Value stays null and only ParameterName identifies the
        /// parameter.
        /// </summary>
        public OqlParameter(string name) : base(null)
        {
            ParameterName = name;
        }

        public override void TypeCheck(OqlDom oql)
        {
            throw new NotImplementedException();
        }

        public override string ToString(string spaces)
        {
            throw new NotImplementedException();
        }

        public override void Accept(OqlVisitorBase visitor)
        {
            throw new NotImplementedException();
        }

        public override object GetSqlDom(OqlDom oql)
        {
            throw new NotImplementedException();
        }
    }
}
