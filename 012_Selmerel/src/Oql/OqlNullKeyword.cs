using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the null keyword.
    /// </summary>
    public class OqlNullKeyword : OqlBase
    {
        /// <summary>
        ///skips the type checking for Null Keyword.
        /// </summary>
        /// <param name="oql">The OQL document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            //Nothing to check yet.
        }

        /// <summary>
        /// Returns a string that represents the current OQL Null Keyword.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> value that represents the null keyword.</returns>
        public override string ToString(string spaces)
        {
            // This gives lowercase text, while GetSQL gives upper case.
            return "null";
        }

        /// <summary>
        /// Accepts the visitor interface.
        /// </summary>
        /// <param name="visitor">Implementation of SelmerelQueryLanguageParserVisitor pattern.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.VisitNullKeyword(this);
        }

        /// <summary>
        /// Returns a common NULL keyword which applies to all the databases.
        /// </summary>
        /// <param name="oql"> An instance of the object query language.</param>
        /// <returns> a common NULL keyword that applies to all the databases.</returns>
        public override string GetSQL(OqlDom oql)
        {
            // The keyword is the same for every database provider, so oql is not used.
            return "NULL";
        }

        public override object GetSqlDom(OqlDom oql)
        {
            // The SQL dom node for the null keyword carries no data.
            return new SqlNull();
        }
    }
}
