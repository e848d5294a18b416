using System.Collections.Generic;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the OqlExpression list for the OQL document in which it is hosted.
    /// </summary>
    public class OqlList : OqlBase
    {
        /// <summary>
        /// Gets or Sets the Oql List for the OQL document.
        /// </summary>
        public OqlExprList List = new OqlExprList();

        /// <summary>
        /// Performs type checking on the OQL document.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // Every item is type checked in order. No type is set for the list itself.
            List.TypeCheck(oql);
        }

        /// <summary>
        /// Gets the T-SQL for the List.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        /// <returns>Returns a string represeting the T-SQL of the list.</returns>
        public override string GetSQL(OqlDom oql)
        {
            // An empty list throws here, because OqlExprList.GetSQL fails on an empty collection.
            return List.GetSQL(oql);
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">The Visitor Class implementing the SelmerelQueryLanguage_Visitor.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // Each item is visited while the list is pushed. The list itself is visited last.
            visitor.Push(this);

            foreach (OqlBase block in List)
            {
                block.Accept(visitor);
            }

            visitor.Pop();
            visitor.VisitList(this);
        }

        /// <summary>
        /// String representation of the OqlList.
        /// </summary>
        /// <param name="spaces">A string to </param>
        /// <returns>The string representation of the OqlList.</returns>
        public override string ToString(string spaces)
        {
            return List.ToString(spaces);
        }

        /// <summary>
        /// Adds an item to the list.
        /// </summary>
        /// <param name="item">An instance of the OqlBase.</param>
        public void Add(OqlBase item)
        {
            List.Add(item);
        }

        /// <summary>
        /// Generates a generic SqlDom element to represent the item.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        /// <returns>A SqlInList element to represent the list.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            var inList = new SqlInList();

            foreach (OqlBase item in List)
            {
                // An item whose dom is not a SqlExpression is added as null.
                inList.InItems.Add(item.GetSqlDom(oql) as SqlExpression);
            }

            return inList;
        }
    }
}
