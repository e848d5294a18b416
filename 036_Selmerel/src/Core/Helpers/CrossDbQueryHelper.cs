/*
 * Turns a multi-query SQL tree into one script that runs against several databases, and serves as
 * the base for the select and DML variants. Each SqlQuery goes to CrossDbSelectQuerySqlServer and
 * each SqlDml goes to CrossDbUpdateQuerySqlServer. Anything else is generated once, for the first
 * database. The parts are concatenated in order. The shared protected helpers retarget
 * non-temporary tables by walking the tree through reflection, strip the tenant subdomain
 * placeholder from select lists, and produce SQL Server code only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Selmerel.Core.Helpers
{
    public class CrossDbQueryHelper
    {
        public CrossDbQueryHelper()
        {
        }

        /// <summary>
        /// Each sub-query gets a fresh helper built with the same placeholder column. The parts are
        /// appended back to back, with nothing between them.
        /// </summary>
        public string GenerateSqlAcrossDb(SqlMultiQuery query, IReadOnlyList<DatabaseInfo> dbInfos, SqlColumn? placeholderColumnForTenantSubDomain = null)
        {
            StringBuilder result = new StringBuilder();
            foreach (var subQuery in query.Queries)
            {
                switch (subQuery)
                {
                    case SqlQuery selectQuery:
                        CrossDbSelectQuerySqlServer crossDbSelect = new CrossDbSelectQuerySqlServer(placeholderColumnForTenantSubDomain);
                        string selectQuerySql = crossDbSelect.GenerateSqlAcrossDb(selectQuery, dbInfos);
                        result.Append(selectQuerySql);
                        break;
                    case SqlDml updateQuery:
                        CrossDbUpdateQuerySqlServer crossDbUpdateQuery = new CrossDbUpdateQuerySqlServer(placeholderColumnForTenantSubDomain);
                        string updateQuerySql = crossDbUpdateQuery.GenerateSqlAcrossDb(updateQuery, dbInfos);
                        result.Append(updateQuerySql);
                        break;
                    default:
                        // Statements that are neither queries nor DML use only the first database;
                        // an empty dbInfos list throws here.
                        var subQuerySql = Generate(subQuery, dbInfos[0]);
                        result.Append(subQuerySql);
                        break;
                }
            }

            return result.ToString();
        }

        public void ReplacePlaceholderWithTenantSubdomain(SqlMultiQuery query, DatabaseInfo databaseInfo, SqlColumn placeholderColumnForTenantSubDomain)
        {
            foreach (var subQuery in query.Queries)
            {
                ReplacePlaceholderWithTenantSubdomain(subQuery, databaseInfo, placeholderColumnForTenantSubDomain);
            }
        }

        /// <summary>
        /// Does nothing when there is no placeholder column. For a query, the select list and WHERE
        /// clause are rewritten. For DML, only a non-null OUTPUT list is rewritten. Other statement
        /// kinds are left alone.
        /// </summary>
        public void ReplacePlaceholderWithTenantSubdomain(SqlBase query, DatabaseInfo databaseInfo, SqlColumn placeholderColumnForTenantSubDomain)
        {
            if (placeholderColumnForTenantSubDomain == null) return;

            switch (query)
            {
                case SqlQuery selectQuery:
                    CrossDbSelectQuerySqlServer crossDbSelect = new CrossDbSelectQuerySqlServer(placeholderColumnForTenantSubDomain);
                    crossDbSelect.ReplacePlaceholderWithTenantSubdomain(selectQuery, databaseInfo);
                    break;
                case SqlDml dmlQuery:
                    CrossDbUpdateQuerySqlServer crossDbMerge = new CrossDbUpdateQuerySqlServer(placeholderColumnForTenantSubDomain);
                    if (dmlQuery.Output != null)
                        crossDbMerge.ReplacePlaceholderWithTenantSubdomain(dmlQuery.Output, databaseInfo);
                    break;
            }
        }

        /// <summary>
        /// The generator comes from the database info, and anything other than the SQL Server
        /// generator is rejected with InvalidOperationException.
        /// </summary>
        protected string Generate(SqlBase query, DatabaseInfo databaseInfo)
        {
            var codeGenerator = databaseInfo.CreateSqlCodeGenerator(query);

            // Check if the code generator is a SqlCodeGeneratorSqlServer
            if (codeGenerator is not SqlCodeGeneratorSqlServer crossDbCodeGenerator)
            {
                // Handle the case where the code generator is not the expected type
                throw new InvalidOperationException("CrossDbQuerySqlServer only supports SQL Server");
            }

            return crossDbCodeGenerator.GenerateSql();
        }

        /// <summary>
        /// Reflects over every instance field, public or not. It recurses into fields typed as
        /// SqlBase and into the SqlBase items of any enumerable field. A non-temporary table gets
        /// the database and the configured schema, or the provider's default schema when that is
        /// blank, and recursion stops there. A field typed as object or as a non-enumerable
        /// interface is skipped even if it holds a SqlBase.
        /// </summary>
        protected void UpdateSqlTables(SqlBase? sqlDom, DatabaseInfo databaseInfo)
        {
            if (sqlDom is SqlTable table and { IsTemp: false })
            {
                table.Database = databaseInfo.Database;
                string schema = string.IsNullOrWhiteSpace(databaseInfo.Schema)
                    ? databaseInfo.GetProvider().GetDefaultSchema(databaseInfo)
                    : databaseInfo.Schema;
                table.Schema = schema;
                return;
            }

            //The following recursion does not work on SqlColumn and SqlOutput, but that is intentional, 
            //as it does not need to update SqlColumns and SqlOutput's underlying tables.
            foreach (var field in sqlDom?.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) ?? Array.Empty<FieldInfo>())
            {
                if (field.FieldType == typeof(SqlBase) || field.FieldType.IsSubclassOf(typeof(SqlBase)))
                {
                    //updates what Left/Right/etc points to
                    var sqlBase = field.GetValue(sqlDom) as SqlBase;
                    UpdateSqlTables(sqlBase, databaseInfo);
                    continue;
                }

                //update items in SqlSelectItemList list
                if (typeof(IEnumerable).IsAssignableFrom(field.FieldType)
                    && field.GetValue(sqlDom) is IEnumerable enumerable)
                {
                    foreach (var item in enumerable)
                    {
                        if (item is SqlBase castedItem)
                        {
                            UpdateSqlTables(castedItem, databaseInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// First removes column items named like the placeholder. Only when none matched does it
        /// remove expressions aliased with that name. It returns the number removed. With a null
        /// placeholder the compared name is null, so items with null names or aliases are the ones
        /// removed.
        /// </summary>
        protected static int RemoveTenantSubdomain(SqlSelectItemList selectItems, SqlColumn? placeholderColumnForTenantSubDomain)
        {
            var deleted = selectItems.RemoveAll(item =>
                item is SqlSelectItemColumn column && column.Column.Name == placeholderColumnForTenantSubDomain?.Name);
            if (deleted > 0)
                return deleted;

            deleted = selectItems.RemoveAll(item =>
                item is SqlSelectItemExpression expr && expr.Alias == placeholderColumnForTenantSubDomain?.Name);

            return deleted;
        }
    }
}
