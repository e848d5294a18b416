using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// Serves as the base class for OQL elements.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {ToString()}")]
    public abstract class OqlBase
    {
        /// <summary>
        /// Specifys the data type of the OQL element.
        /// </summary>
        public Type DataType;

        /// <summary>
        /// Performs type checking for the OQL element.
        /// </summary>
        /// <param name="oql">The OQL document it hosted in.</param>
        public abstract void TypeCheck(OqlDom oql);

        /// <summary>
        /// Generates an indented string representation of the OQL element.
        /// </summary>
        /// <param name="spaces"></param>
        /// <returns></returns>
        public abstract string ToString(string spaces);

        /// <summary>
        /// Accepts the visitor interface.
        /// </summary>
        /// <param name="visitor"></param>
        public abstract void Accept(OqlVisitorBase visitor);

        /// <summary>
        /// Generates an SqlDom from the OQL element.
        /// The returned SqlDom element may be inspected to determine the parameters of the SQL
        /// statement that would be generated from the OQL document.
        /// </summary>
        /// <param name="oql"></param>
        /// <returns></returns>
        public abstract object GetSqlDom(OqlDom oql);

        /// <summary>
        /// Calls ToString with argument spaces = "".
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives the unindented form, which is what string concatenation and the
            // DebuggerDisplay attribute use, so every node prints through its own
            // ToString(string).
            return ToString("");
        }

        /// <summary>
        /// Gets the SQL for this element.
        /// </summary>
        /// <param name="oql"></param>
        /// <returns></returns>
        public virtual string GetSQL(OqlDom oql)
        {
            // The base form gives an empty string, so a subclass that does not override this adds
            // nothing to the SQL text instead of throwing.
            return "";
        }

        /// <summary>
        /// Determines the type of the OQL element.
        /// </summary>
        /// <param name="oql">The OQL document that this element belongs to.</param>
        /// <param name="type">The type of the OQL element (Select,Update,Delete,Insert,Exists).</param>
        /// <exception cref="OqlCompileException"></exception>
        public virtual void AddToFamily(OqlDom oql, QueryElementType type)
        {
        }

        /// <summary>
        /// Returns an evaluation of whether the OQL element has a child object.
        /// </summary>
        /// <returns>
        /// A boolean value that indicates whether the OQL element has a child object.
        /// </returns>
        public virtual bool HasChildObject(IDataModel model)
        {
            // By default a node does not reach a related object. Only identifiers decide this, and
            // composite nodes pass the question on to their children.
            return false;
        }

        /// <summary>
        /// Depending on the database provider type, returns the appropriate date string
        /// </summary>
        /// <param name="expression">Expression that yields the datetime</param>
        /// <param name="oql"></param>
        /// <returns></returns>
        public string GetDateString(string expression, OqlDom oql)
        {
            // Excel and Jet get the expression unchanged. Every other provider casts it through
            // style 101 (mm/dd/yyyy), which keeps only the date part, so a value with a time of
            // day compares as its midnight.
            return oql.DatabaseType == DataProviderType.Excel || oql.DatabaseType == DataProviderType.MSAccess
                ? expression
                : ""
                + "CAST(CONVERT(char(10), "
                + expression
                + ", 101) as DATETIME)";
        }

        /// <summary>
        /// Returns one " ) " for each '(' that is still unclosed in str, so a caller can close
        /// brackets that were opened inside the column SQL of related objects.
        /// </summary>
        protected string GetClosingBrackets(string str)
        {
            bool inString = false;
            int count = 0;
            foreach (char c in str)
            {
                // A single quote flips the in-literal state, so brackets inside quoted text are
                // not counted. A doubled quote ('') flips it twice and leaves the state as it was.
                if (c == '\'')
                {
                    inString = !inString;
                    continue;
                }

                if (inString)
                {
                    continue;
                }

                if (c == '(')
                {
                    count++;
                }
                else if (c == ')')
                {
                    // A surplus ')' makes the count negative. The loop below then adds nothing,
                    // because no brackets are ever taken away.
                    count--;
                }
            }

            string closingBrackets = "";
            // Example: "a IN (b.x IN (1, 2)" leaves count 1, so the result is " ) ".
            for (int i = 0; i < count; i++)
            {
                closingBrackets += " ) ";
            }

            return closingBrackets;
        }

        /// <summary>
        /// Build a valid column name based on the database provider
        /// </summary>
        /// <param name="tableAlias">Source table alias</param>
        /// <param name="columnName">Source column name</param>
        /// <param name="providerType">Source database provider</param>
        /// <returns></returns>
        public string BuildName(
            string tableAlias,
            string columnName,
            DataProviderType providerType)
        {
            // The provider registered for providerType decides the quoting and format of the
            // column name. If no provider is registered for that type, the dictionary lookup
            // throws.
            return JaldaLinContext
                .DbProviders[providerType]
                .BuildColumnName(tableAlias, columnName);
        }

        /// <summary>
        /// Replace unsupported characters with underscore
        /// </summary>
        /// <param name="name"></param>
        /// <param name="providerType"></param>
        /// <returns></returns>
        public string BuildName(string name, DataProviderType providerType)
        {
            // The provider registered for providerType decides which characters are replaced.
            return JaldaLinContext
                .DbProviders[providerType]
                .BuildColumnName(name);
        }
    }
}
