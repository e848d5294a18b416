using Selmerel.Core;
using Selmerel.Localization;
using System;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the OqlAlias implementation.
    /// </summary>
    public class OqlAlias : OqlBase
    {
        /// <summary>
        /// Gets the alias.
        /// </summary>
        public string Alias;

        /// <summary>
        /// Gets the Element.
        /// </summary>
        public OqlBase Element;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlAlias"/> class.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="alias"></param>
        public OqlAlias(OqlBase element, string alias)
        {
            // The alias is stored as given and is written after AS without quoting.
            Element = element;
            Alias = alias;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlAlias" /> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public OqlAlias(OqlBase element)
        {
            Element = element;
            // A null alias means the element keeps its own column name, with no AS written.
            Alias = null;
        }

        /// <summary>
        /// Accepts the visitor interface.
        /// </summary>
        /// <param name="visitor">Implementation of SelmerelQueryLanguageParserVisitor pattern.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // The element is visited while the alias is pushed. The alias itself is visited last.
            visitor.Push(this);
            Element.Accept(visitor);
            visitor.Pop();
            visitor.VisitAlias(this);
        }

        /// <summary>
        /// To Verify that the select item exists we jump to the identifier.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // Only the wrapped element is checked. DataType of the alias itself stays unset.
            Element.TypeCheck(oql);
        }

        /// <summary>
        /// Returns a string representation of the current OqlAlias.
        /// </summary>
        /// <param name="spaces"></param>
        /// <returns>A String  representation of the current OqlAlias.</returns>
        public override string ToString(string spaces)
        {
            var s = Element + " ";

            if (Alias != null)
            {
                s = s + Alias + " ";
            }

            return s;
        }

        /// <summary>
        /// Gets the T-SQL representation of the AliasElement.
        /// </summary>
        /// <param name="oql">The Object Query Language Document.</param>
        /// <returns>The T-SQL representation of the AliasElement.</returns>
        public override string GetSQL(OqlDom oql)
        {
            string sql = "";
            if (Element != null)
            {
                // A null Element gives an empty expression, so the result can be just " AS alias".
                sql = Element.GetSQL(oql);
            }

            if (Alias != null)
            {
                sql = sql + " AS " + Alias;
            }

            return sql;
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // Unlike GetSQL, this does not check Element for null.
            Element.AddToFamily(oql, type);
        }

        /// <summary>
        /// Gets a generic SqlDom element which corresponds to the Select Item.
        /// Used to determine the column name and column data parameters which are to be visualized.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        /// <returns> A SqlDom Column element to represent select items.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            var select = new SqlSelectItemColumn
            {
                Alias = Alias,
                Column = (SqlColumn)Element.GetSqlDom(oql)
            };
            return select;
        }
    }
}
