
namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorAzureSql : SqlCodeGeneratorSqlServer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlCodeGeneratorAzureSql"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="dbInfo">The database information.</param>
        public SqlCodeGeneratorAzureSql(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
        }
    }
}
