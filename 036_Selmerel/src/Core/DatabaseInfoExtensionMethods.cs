/*
 * Checks whether a DatabaseInfo points at a database that already holds the expected tables. It
 * asks the provider for each table's schema and treats a null result as a missing table. Any
 * exception during the check yields false instead of propagating.
 */
using Selmerel.Core.Multitenancy;

namespace Selmerel.Core
{
    public static class DatabaseInfoExtensionMethods
    {
        /// <summary>
        /// Does the specified tenant info point to a tenant db?
        /// </summary>
        public static bool IsClientClusterDbConfigured(this DatabaseInfo tenantInfoServerDbInfo)
        {
            try
            {
                DatabaseInfo dbInfo = tenantInfoServerDbInfo;
                // The null-conditional comparison returns false both for a null argument and for
                // an invalid one.
                if (dbInfo?.IsValid() != true) return false;
                IDbProvider provider = dbInfo.GetProvider();
                string schema = GetSchema(dbInfo);

                if (IsTableNull("ClusterSettings", dbInfo, provider, schema))
                    return false;

                // The Tenant table is required only when JaldaLinContext.IsCloudDeployment is
                // false, and it is looked up in the multi-tenant schema rather than the resolved
                // one.
                if (!JaldaLinContext.IsCloudDeployment && IsTableNull("Tenant", dbInfo, provider, MultiTenancyConstants.StrMultiTenantDbSchema))
                    return false;

                if (IsTableNull("JobData", dbInfo, provider, schema))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string GetSchema(DatabaseInfo dbInfo)
        {
            // SQL Server with an empty schema uses "dbo". Any other blank schema falls back to the
            // provider's default.
            string schema = string.IsNullOrEmpty(dbInfo.Schema) && dbInfo.DataProvider == DataProviderType.SqlServer ? "dbo" : dbInfo.Schema;
            schema = string.IsNullOrWhiteSpace(schema) ? dbInfo.GetProvider().GetDefaultSchema(dbInfo) : schema;
            return schema;
        }

        private static bool IsTableNull(string tableName, DatabaseInfo dbInfo, IDbProvider provider, string schema)
        {
            TableInfo tableInfo = new TableInfo(tableName, schema, dbInfo.Database);
            Table table = provider.GetTableSchema(tableInfo, dbInfo);
            return table == null;
        }
    }
}
