
namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorAuroraPostgreSql : SqlCodeGeneratorPostgreSql
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlCodeGeneratorAuroraPostgreSql"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="dbInfo">The database information.</param>
        public SqlCodeGeneratorAuroraPostgreSql(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
            // Runs after the PostgreSql base constructor, so this modifier is the one in effect.
            SyntaxModifier = new SqlSyntaxModifierPostgreSql(dbInfo);
        }
    }
}
