/*
 * Uses the SAP HANA rewrites unchanged.
 */
namespace Selmerel.Core
{
    public class SqlSyntaxModifierSqlAnywhere : SqlSyntaxModifierSapHana
    {
        public SqlSyntaxModifierSqlAnywhere(DatabaseInfo dbInfo) : base(dbInfo) { }
    }
}
