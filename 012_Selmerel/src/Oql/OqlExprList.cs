using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents a collection of OQL elements.
    /// </summary>
    public class OqlExprList : CollectionBase
    {
        /// <summary>
        /// Get or Sets the item at the specified index.
        /// </summary>
        /// <param name="index"></param>
        public OqlBase this[int index]
        {
            get { return (OqlBase)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        /// <param name="expr"></param>
        public void Add(OqlBase expr)
        {
            // The list is untyped underneath, so only the typed Add and the indexer keep
            // non-OqlBase items out of it.
            List.Add(expr);
        }

        /// <summary>
        /// Adds each element of the collection to the family tree of the OQL document.
        /// </summary>
        /// <param name="oql"></param>
        public void AddToFamily(OqlDom oql, QueryElementType type)
        {
            foreach (OqlBase expr in this)
            {
                // Each element is registered in the family tree with the same query element type
                // as the clause that owns it.
                expr.AddToFamily(oql, type);
            }
        }

        /// <summary>
        /// Performs type checking for documents and sets the type of the specified OQL element.
        /// </summary>
        /// <param name="oql"></param>
        public void TypeCheck(OqlDom oql)
        {
            foreach (OqlBase expr in this)
            {
                expr.TypeCheck(oql);
            }
        }

        /// <summary>
        /// Gets the T-SQL for the elements contained within the collection.
        /// </summary>
        /// <param name="oql">Host OQL document.</param>
        /// <returns></returns>
        public string GetSQL(OqlDom oql)
        {
            var sql = new System.Text.StringBuilder();

            // Every element is followed by ", ", and the last separator is cut off after the loop.
            foreach (OqlBase expr in this)
            {
                sql.Append(expr.GetSQL(oql));
                sql.Append(", ");
            }

            // With an empty list the builder is empty and Length - 2 is negative, so Substring
            // throws. Callers must pass at least one element.
            return sql.ToString().Substring(0, sql.Length - 2);
        }

        /// <summary>
        /// Gets a boolean value to indicate whether the collection has a child object.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public bool HasChildObject(IDataModel model)
        {
            // Stops at the first element that reaches a child object.
            return this.Cast<OqlBase>()
                .Any(expr => expr.HasChildObject(model));
        }

        /// <summary>
        /// Generates an indented string representation of Oql elements.
        /// </summary>
        /// <param name="spaces">Prepended to each line.</param>
        /// <returns></returns>
        public string ToString(string spaces)
        {
            var sb = new System.Text.StringBuilder();

            foreach (OqlBase expr in this)
            {
                // Elements are joined with a bare comma. Each element's own ToString may already
                // add a trailing space.
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                // Appending the object calls its parameterless ToString, so the spaces argument is
                // not passed down to the elements.
                sb.Append(expr);
            }

            return sb.ToString();
        }
    }
}
