
namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorGeneral : SqlCodeGenerator
    {
        /// <summary>
        /// construct SqlCodeGeneratorGeneral
        /// </summary>
        public SqlCodeGeneratorGeneral(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo) { }
    }
}
