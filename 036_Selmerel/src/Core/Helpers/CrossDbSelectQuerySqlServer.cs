/*
 * Builds one SELECT that reads the same query from several databases and joins each database's
 * version with UNION ALL. Before each version is generated, the shared tree is retargeted to that
 * database. In the same step, the tenant subdomain placeholder is replaced by that database's host
 * name in the select list, the WHERE clause and nested subqueries. The tree is changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selmerel.Core.Helpers
{
    public sealed class CrossDbSelectQuerySqlServer : CrossDbQueryHelper
    {
        private readonly SqlColumn? _placeholderColumnForTenantSubDomain;

        public CrossDbSelectQuerySqlServer(SqlColumn? placeholderColumnForTenantSubDomain = null) : base()
        {
            _placeholderColumnForTenantSubDomain = placeholderColumnForTenantSubDomain;
        }

        public void ReplacePlaceholderWithTenantSubdomain(SqlQuery query, DatabaseInfo databaseInfo)
        {
            if (_placeholderColumnForTenantSubDomain == null) return;

            // On the first pass the placeholder column is removed. On later passes the host-name
            // expression added earlier matches by its alias and is removed instead, so each
            // database gets its own value.
            int deletedCount = RemoveTenantSubdomain(query.Select.SelectItems, _placeholderColumnForTenantSubDomain);

            if (deletedCount > 0)
            {
                // The host name becomes a constant aliased with the placeholder's name, so the
                // output column keeps its name; a null HostName throws.
                var dbUrl = new SqlSelectItemExpression(new SqlConstant(databaseInfo.HostName 
                        ?? throw new InvalidOperationException("Cloud server subdomain is required")),
                    _placeholderColumnForTenantSubDomain.Name);
                query.Select.AddColumn(dbUrl);
            }

            ReplacePlaceholderWithTenantSubdomain(query.Where.Expression, databaseInfo);
        }

        private void ReplacePlaceholderWithTenantSubdomain(SqlExpression? sqlExpression, DatabaseInfo databaseInfo)
        {
            switch (sqlExpression)
            {
                // Only a comparison with the placeholder column on the left and a constant on the
                // right is rewritten. A constant on the left or a comparison of two columns is
                // only searched further.
                case SqlBinaryOperator method when method.Left is SqlColumn column && method.Right is SqlConstant constant:
                    if (column.Name == _placeholderColumnForTenantSubDomain?.Name)
                    {
                        constant.Value = databaseInfo.HostName 
                                         ?? throw new InvalidOperationException("Cloud server subdomain is required");
                    }
                    else
                    {
                        ReplacePlaceholderWithTenantSubdomain(method.Left, databaseInfo);
                        ReplacePlaceholderWithTenantSubdomain(method.Right, databaseInfo);
                    }
                    break;
                case SqlBinaryOperator otherMethod:
                    ReplacePlaceholderWithTenantSubdomain(otherMethod.Left, databaseInfo);
                    ReplacePlaceholderWithTenantSubdomain(otherMethod.Right, databaseInfo);
                    break;
                // A subquery holding a SqlQuery is treated as a full query, so its select list is
                // rewritten too.
                case SqlSubquery {SubQuery: SqlQuery subQuery}:
                    ReplacePlaceholderWithTenantSubdomain(subQuery, databaseInfo);
                    break;
            }
        }

        public string GenerateSqlAcrossDb(SqlQuery query, IReadOnlyList<DatabaseInfo> dbInfos)
        {
            StringBuilder result = new StringBuilder();
            // ORDER BY is dropped from the caller's tree because SQL Server does not allow it on
            // the individual parts of a UNION ALL.
            query.OrderBy = null;
            for (int i = 0; i < dbInfos.Count; i++)
            {
                DatabaseInfo databaseInfo = dbInfos[i];
                UpdateSqlTables(query, databaseInfo);
                ReplacePlaceholderWithTenantSubdomain(query, databaseInfo);
                string sql = Generate(query, databaseInfo);

                result.Append(sql);

                // The separator goes only between parts; for example, three databases give A UNION
                // ALL B UNION ALL C.
                if (i < dbInfos.Count -1)
                {
                    result.Append(Environment.NewLine);
                    result.Append("UNION ALL");
                    result.Append(Environment.NewLine);
                }
            }
            return result.ToString();
        }
    }
}
