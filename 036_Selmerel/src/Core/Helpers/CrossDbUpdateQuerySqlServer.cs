/*
 * Builds a DML script over several databases. For each database it writes a USE statement when the
 * database changes, then the statement retargeted to that database. If the statement has an OUTPUT
 * clause, the tenant subdomain placeholder there is swapped for that database's host name before
 * generation and swapped back afterwards. This leaves the shared tree ready for the next database.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Selmerel.Core.Helpers
{
    public sealed class CrossDbUpdateQuerySqlServer : CrossDbQueryHelper
    {
        private readonly SqlColumn? _placeholderColumnForTenantSubDomain;

        public CrossDbUpdateQuerySqlServer(SqlColumn? placeholderColumnForTenantSubDomain = null) : base()
        {
            _placeholderColumnForTenantSubDomain = placeholderColumnForTenantSubDomain;
        }

        /// <summary>
        /// Removes the placeholder from the OUTPUT list and appends a host-name constant aliased
        /// with the placeholder's name. The constant is appended even when nothing was removed. It
        /// is returned so the caller can take it out again. A null HostName throws.
        /// </summary>
        public SqlSelectItemExpression ReplacePlaceholderWithTenantSubdomain(SqlOutput output, DatabaseInfo databaseInfo)
        {
            RemoveTenantSubdomain(output.SelectItems, _placeholderColumnForTenantSubDomain);

            var dbUrl = new SqlSelectItemExpression(new SqlConstant(
                    databaseInfo.HostName ?? throw new InvalidOperationException("Cloud server subdomain is required")), 
                null)
            {
                Alias = _placeholderColumnForTenantSubDomain?.Name
            };
            output.SelectItems.Add(dbUrl);
            return dbUrl;
        }

        public string GenerateSqlAcrossDb(SqlDml query, IReadOnlyList<DatabaseInfo> dbInfos)
        {
            StringBuilder result = new StringBuilder();
            string? currentDatabase = null;
            foreach (DatabaseInfo databaseInfo in dbInfos)
            {
                if (string.IsNullOrWhiteSpace(databaseInfo.Database))
                    throw new InvalidOperationException("Database name is required");

                // Closing brackets in the name are doubled so they stay inside the bracketed
                // identifier; for example, a]b becomes [a]]b].
                SqlSnippetExpression expression = new SqlSnippetExpression($"\nUSE [{databaseInfo.Database.Replace("]", "]]")}];\n");
                // USE is written only when the database differs from the previous entry's, so
                // consecutive entries for one database share one USE.
                if (currentDatabase != databaseInfo.Database)
                {
                    result.Append(Generate(expression, databaseInfo));
                    currentDatabase = databaseInfo.Database;
                }

                SqlSelectItemExpression? dbUrl = null;
                if (query.Output != null)
                {
                    dbUrl = ReplacePlaceholderWithTenantSubdomain(query.Output, databaseInfo);
                }
                UpdateSqlTables(query, databaseInfo);
                string sql = Generate(query, databaseInfo);
                result.Append(sql);

                if (dbUrl != null && query.Output != null)
                {
                    // Putting the placeholder column back lets the next database's pass find and
                    // replace it again.
                    RevertTenantSubdomainReplacement(query.Output, dbUrl);
                }
            }
            return result.ToString();
        }

        private void RevertTenantSubdomainReplacement(SqlOutput output, SqlSelectItemExpression tenantSubdomain)
        {
            // The expression is always removed; the placeholder column is put back only when
            // there is one.
            if (output.SelectItems.Remove(tenantSubdomain) && _placeholderColumnForTenantSubDomain != null)
            {
                output.SelectItems.Add(new SqlSelectItemColumn(_placeholderColumnForTenantSubDomain));
            }
        }
    }
}
