
namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorAdm : SqlCodeGenerator
    {
        /// <summary>
        /// construct SqlCodeGeneratorAdm
        /// </summary>
        public SqlCodeGeneratorAdm(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo) { }

        /// <summary>
        /// Left empty so no alias is written after a table name; callers that expect "table alias"
        /// text get the bare name.
        /// </summary>
        public override void AppendAlias(SqlTable table)
        {
        }
    }
}
