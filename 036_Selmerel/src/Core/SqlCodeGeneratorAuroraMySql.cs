
namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorAuroraMySql : SqlCodeGeneratorMySql
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlCodeGeneratorAuroraMySql"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="provider">The provider.</param>
        public SqlCodeGeneratorAuroraMySql(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
            // Replaces the syntax modifier already set by the MySql base constructor with a new
            // one built from this dbInfo.
            SyntaxModifier = new SqlSyntaxModifierMySql(dbInfo);
            IncludeTableAliasInUpdateColumns = true;
        }
    }
}
