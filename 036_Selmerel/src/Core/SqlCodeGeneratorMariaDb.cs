
namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorMariaDb : SqlCodeGeneratorMySql
    {
        /// <summary>
        /// construct SqlCodeGeneratorMariaDb
        /// </summary>
        public SqlCodeGeneratorMariaDb(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
            // Same settings as the MySql base constructor, set again here.
            SyntaxModifier = new SqlSyntaxModifierMySql(dbInfo);
            IncludeTableAliasInUpdateColumns = true;
        }
    }
}
