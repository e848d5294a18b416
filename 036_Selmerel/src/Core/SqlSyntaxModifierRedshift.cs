/*
 * Uses the PostgreSQL rewrites unchanged.
 */
namespace Selmerel.Core
{
    internal class SqlSyntaxModifierRedshift : SqlSyntaxModifierPostgreSql
    {
        public SqlSyntaxModifierRedshift(DatabaseInfo dbInfo) : base(dbInfo) { }
    }
}
