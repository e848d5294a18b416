/*
 * Builds the SELECT that reads a DbLayout's source table: one column per selected field, a FROM on
 * the table with the NOLOCK hint, an optional incremental filter, the reader's own WHERE text, and
 * ORDER BY on the incremental keys. BuildDom returns the query object, and BuildSql turns it into
 * SQL text with the code generator that the layout's DbInfo creates.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class DbSourceSqlBuilder
    {
        readonly DbLayout Layout;

        public DbSourceSqlBuilder(DbLayout layout)
        {
            Layout = layout;
        }

        /// <summary>
        /// The audit filter is added first and the reader WHERE text second, both joined with AND,
        /// and the ordering comes last. Without a last value, only the reader WHERE text, if any,
        /// filters the rows.
        /// </summary>
        public SqlQuery BuildDom(string lastIncrementalFieldValue = null)
        {
            var query = BuildSelectFromDom();
            var cdcAuditFilter = GetCdcAuditFilter(lastIncrementalFieldValue);

            if (cdcAuditFilter is not null)
            {
                // append where clause based on "AuditModifiedDateTimeField" value of last batch
                query.Where.AddExpression(cdcAuditFilter, SqlBinaryOperatorType.And);
            }

            //Apply WhereClause from ReaderOptions
            if (!string.IsNullOrWhiteSpace(Layout.ReaderOptions.WhereClause))
            {
                query.Where.AddSnippet(Layout.ReaderOptions.WhereClause, SqlBinaryOperatorType.And);
            }

            AddCdcHashOrderBy(query);
            return query;
        }
        public string BuildSql(string lastIncrementalFieldValue = null)
        {
            var query = BuildDom(lastIncrementalFieldValue);
            var gen = Layout.ReaderOptions.DbInfo.CreateSqlCodeGenerator(query);
            return gen.GenerateSql();
        }

        /// <summary>
        /// Each key is looked up by name and cast to DbLayoutField, so a key that names a field of
        /// another type throws InvalidCastException.
        /// </summary>
        internal void AddCdcHashOrderBy(SqlQuery query)
        {
            foreach (var item in Layout.ReaderOptions.IncrementalTransferKeys)
            {
                // Order By Key field
                var field = (DbLayoutField)Layout.Fields[item, true];
                query.OrderBy.AddColumn(field.ColumnName, Layout.Name, false);
            }
        }

        /// <summary>
        /// Returns null, and so adds no filter, unless the read strategy is AuditFields, a field
        /// name is set and a last value was passed. The value is converted to the field's type,
        /// except for byte[] fields, which get it unchanged; for an Int32 field the text "42"
        /// becomes 42, and the filter reads column &gt;= 42.
        /// </summary>
        SqlExpression GetCdcAuditFilter(object lastIncrementalFieldValue)
        {
            var auditFilterField = Layout.ReaderOptions.IncrementalTransferFieldName;

            if (Layout.ReaderOptions.IncrementalReadStrategy != IncrementalReadStrategy.AuditFields
                || string.IsNullOrEmpty(auditFilterField)
                || lastIncrementalFieldValue == null)
            {
                return null;
            }

            var columnName = (DbLayoutField)Layout.Fields[auditFilterField, true];
            var value = Layout.Fields[Layout.ReaderOptions.IncrementalTransferFieldName, true].FieldDataType == typeof(byte[]) ?
                lastIncrementalFieldValue : System.Convert.ChangeType(lastIncrementalFieldValue, columnName.FieldDataType);

            var expression = SqlBinaryOperator.Create(Layout.Name, columnName.ColumnName, value, SqlBinaryOperatorType.GreaterThanEqual);
            return expression;
        }

        /// <summary>
        /// When AddToSelect is not null, it is read by field position, so it needs an entry for
        /// each field; when it is null, every field is selected.
        /// </summary>
        internal SqlQuery BuildSelectFromDom()
        {
            var query = new SqlQuery();
            for (int x = 0; x < Layout.Fields.Count; x++)
            {
                if (Layout.AddToSelect == null || Layout.AddToSelect[x])
                {
                    var field = (DbLayoutField)Layout.Fields[x];
                    query.Select.AddColumn(field.ColumnName, Layout.Name);
                }
            }

            query.From = new SqlFrom(Layout.Name, Layout.ReaderOptions.DbInfo.TableInfo.Name, Layout.ReaderOptions.DbInfo.TableInfo.Schema);
            query.From.AddHints("NOLOCK");
            return query;
        }
    }
}
