/*
 * Prepares SQLite full-text search for vector search fields. SetupSearchEnvironment builds a
 * companion FTS table named after the source table and the first vector-typed field. It drops any
 * old copy, creates the table with the non-embedding columns, and copies those columns over from
 * the source table. AdjustSearchQuery uses the same name to redirect an FTS query's FROM clause to
 * that table. The setup step must have run for the redirected query to find its table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Transfer
{
    internal class SqliteVectorDbHandler : IVectorDbProviderHandler
    {
        private readonly IEnumerable<VectorSearchField> _embeddingFields;
        private readonly DbLayout _layout;
        private readonly IDbProvider _provider;

        public SqliteVectorDbHandler(
            IEnumerable<VectorSearchField> embeddingFields,
            DbLayout layout,
            IDbProvider provider)
        {
            _embeddingFields = embeddingFields;
            _layout = layout;
            _provider = provider;
        }

        public void SetupSearchEnvironment()
        {
            // A single non-FTS field cancels setup. An empty field list passes this check but
            // returns at the next null check.
            if (_embeddingFields.Any(field => field.SearchMethod != SearchMethod.FTSSearch))
                return;

            if (_provider is not SqliteDbProvider sqliteProvider)
                return;

            // Picks the first field whose layout field is vector-typed, and that field's name
            // becomes part of the FTS table name.
            var sourceField = _embeddingFields
                .FirstOrDefault(f => f.LayoutField?.CoreDbType is CoreDbType.Vector);

            if (sourceField?.LayoutField == null)
                return;

            string tableName = _layout.ReaderOptions.DbInfo.TableInfo.Name;
            // For example, table Docs with vector field Body gives Docs_Body_fts.
            string ftsTableName = $"{tableName}_{sourceField.VectorFieldName}_fts";

            // Get text fields (excluding embedding fields)
            var textFields = _layout.DbFields
                .Where(f => !f.DataType.IsEmbeddingVectorType() &&
                           f.Name != "SearchBasedOn" &&
                           f.Name != "SimilarityScore" &&
                           f.Name != "Ranking")
                .Select(f => f.ColumnName)
                .ToList();

            // Drop existing FTS table
            var dropQuery = sqliteProvider.GetDropTableScript(new TableInfo { Name = ftsTableName });
            using var connection = sqliteProvider.CreateAndOpenConnection(
                _layout.DbInfo, null, HostConnectionUsage.OneTimeQuery);

            // Dropping first lets repeated setup runs rebuild the table from scratch.
            using var command = sqliteProvider.CreateCommand(dropQuery, connection);
            sqliteProvider.ExecuteNonQuery(command);

            // Create new FTS table
            sqliteProvider.CreateFtsTable(ftsTableName, textFields, _layout.DbInfo);

            // Populate FTS table
            var selectQuery = new SqlQuery();
            // Reads the same text columns from the source table.
            selectQuery.From.Table = new SqlTable { Name = tableName };

            foreach (var fieldName in textFields)
            {
                selectQuery.Select.SelectItems.Add(
                    new SqlSelectItemColumn(fieldName));
            }

            // Builds INSERT ... SELECT. The insert column list and the select list both come from
            // textFields, so their order matches.
            var insertSql = $"INSERT INTO {ftsTableName} ({string.Join(", ", textFields)}) " +
                            $"{sqliteProvider.CreateSqlCodeGenerator(selectQuery, _layout.DbInfo).GenerateSql()}";

            using var insertCommand = sqliteProvider.CreateCommand(insertSql, connection);
            sqliteProvider.ExecuteNonQuery(insertCommand);
        }

        public string AdjustSearchQuery(VectorSearchField currentField, string sql)
        {
            // Non-FTS fields get null. When no vector field exists, the sql comes back unchanged.
            if (currentField?.SearchMethod != SearchMethod.FTSSearch)
                return null;

            var sourceField = _embeddingFields
                .FirstOrDefault(f => f.LayoutField?.CoreDbType is CoreDbType.Vector);

            if (sourceField?.LayoutField == null)
                return sql;

            string tableName = _layout.ReaderOptions.DbInfo.TableInfo.Name;
            string ftsTableName = $"{tableName}_{sourceField.VectorFieldName}_fts";

            // A plain text replacement, so only the exact text "FROM tableName" is redirected, at
            // every place it occurs.
            return sql.Replace($"FROM {tableName}", $"FROM {ftsTableName}");
        }
    }
}
