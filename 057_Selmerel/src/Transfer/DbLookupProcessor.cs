/*
 * Looks up rows in a database table by the values of the inbound columns and copies selected
 * result columns into the mapped record. Each query is built from the table info with a NOLOCK
 * hint, outbound select items and a where condition per inbound column; vector columns become a
 * threshold comparison ordered by the vector expression. The record-based Process retrieves one
 * row. When no row is found and the dynamic cache is on, a new row with an incremented key is
 * added to the lookup cache; otherwise unmapped handling applies. The task-based Process emits one
 * output per matching row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Sdk;

namespace Selmerel.Transfer
{
    internal class DbLookupProcessor : DbLookupProcessorBase, IDetachedProcessor, IAsyncSetProcessor
    {
        /// <summary>
        /// Action labels recorded by ManageDynamicCache and written into the referenced record by
        /// Process.
        /// </summary>
        private const string STR_None = "None";
        private const string STR_Insert = "Insert";

        /// <summary>
        /// For output element i, ElementMap[i] is the index of the retrieved column to copy into
        /// it, or a negative value to leave that element unchanged.
        /// </summary>
        private readonly int[] ElementMap;
        /// <summary>
        /// Highest key allocated so far for the dynamic cache; it is incremented atomically to hand
        /// out new keys.
        /// </summary>
        private long LastKeyValue;
        private readonly object _Locker = new();

        public DbLookupProcessor(DataflowRuntimeContext context, DataflowItemDataDbLookupMap transformation) : base(context, transformation)
        {
            ElementMap = Transformation.GetElementMap();
            Transformation.SetColumnsForDetachedMode();
            Transformation.UpdateTableInfo(context);
        }

        protected DataflowItemDataDbLookupMap Transformation
        {
            get { return base.Transformation; }
            set { base.Transformation = value; }
        }

        public object Process(string name, object[] args)
        {
            var rec = RetrieveSingle(args);
            return rec?[0];
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (Transformation.IsDynamicCache)
            {
                SetLastKeyValue();
            }
        }

        private void SetLastKeyValue()
        {
            try
            {
                SqlQuery query = new SqlQuery(Transformation.TableInfo);
                // Builds a single-value query over the dynamic cache key column; its scalar result
                // seeds LastKeyValue.
                query.Select.AddColumn(new SqlFunction(Localizable.Strings.MAX1, new SqlColumn(Transformation.DynamicCacheKeyColumnName)));
                var sql = query.Generate(DbInfo);

                var provider = Transformation.DbInfo.GetProvider();
                var value = provider.ExecuteScalar(sql, Transformation.DbInfo);

                // When no value is returned, the counter starts at 0, so the first inserted key is
                // 1.
                if (value == null)
                {
                    LastKeyValue = 0;
                    return;
                }

                var type = ((DataType)(int)CoreDbType.Int64).GetSystemType();

                // A result that is not a valid Int64 cannot seed the counter, so it is reported as
                // a transfer error naming the column.
                if (!ValueConverter.IsValueValidForType(value, type))
                {
                    throw new TransferException(string.Format(Localizable.Messages.ColumnP0SpecifiedAsLookupCacheKeyColumnDidNotReturnAnIntegerValue.Text, Transformation.DynamicCacheKeyColumnName), Name);
                }

                LastKeyValue = Convert.ToInt64(value);
            }
            catch (DbProviderException ex)
            {
                // Provider errors are rewrapped as transfer errors carrying this processor's name.
                throw new TransferException(ex.Message, ex, Name);
            }
        }

        /// <summary>
        /// Builds literal SQL for one lookup. parameterValues must align by position with
        /// InboundColumns, and a null value becomes an IS comparison instead of equality, since
        /// equality against null matches no row in SQL.
        /// </summary>
        internal override string BuildAccessQuery(IDbProvider provider, object[] parameterValues)
        {
            var query = BuildQueryWithWhere();

            query.Select.SelectItems.AddRange(BuildOutboundFields());

            var i = 0;
            foreach (LookupTableColumn column in Transformation.InboundColumns)
            {
                var value = parameterValues[i++];
                query.Where.AddBinaryExpression(Transformation.LookupMeta.GetColumnName(column.Name), value, value == null ? SqlBinaryOperatorType.Is : SqlBinaryOperatorType.Equal);
            }

            string sql = DbInfo.GenerateSql(query);

            return sql;
        }

        private IEnumerable<SqlSelectItem> BuildInboundFields()
        {
            return BuildFields(Transformation.InboundColumns);
        }

        private IEnumerable<SqlSelectItem> BuildFields(LookupTableColumnList list)
        {
            var result = new List<SqlSelectItem>();
            var meta = this.Transformation.LookupMeta;
            // An empty column list means every element of the lookup meta is selected.
            result.AddRange(list.Count == 0
                ? meta.Elements.Select(column => BuildSelectItem(column))
                : list.Select(column => BuildSelectItem(column)));

            return result.ToArray();

            SqlSelectItem BuildSelectItem(IMetaElement column)
            {
                // The SimilarityScore pseudo-column is computed by the provider's vector
                // expression and aliased under its name, rather than read as a table column.
                if (column.Name != "SimilarityScore") return new SqlSelectItemColumn(meta.GetColumnName(column.Name));
                var sqlExpression = DbInfo.GetProvider().BuildVectorValueExpression(column.Name, Transformation.VectorComparisonOptions.Operator);
                return new SqlSelectItemExpression(sqlExpression, column.Name);
            }
        }

        private IEnumerable<SqlSelectItem> BuildOutboundFields()
        {
            return BuildFields(Transformation.OutboundColumns);
        }

        private object[] GetFieldValues(IDataObject instance)
        {
            // Values are taken in InboundColumns order, using each column's ElementIndex in the
            // incoming record. This is the same order used for parameter names and where
            // conditions.
            var result = new object[Transformation.InboundColumns.Count];
            for (int i = 0; i < Transformation.InboundColumns.Count; i++)
            {
                var column = Transformation.InboundColumns[i];
                result[i] = instance.GetValue(column.ElementIndex);
            }
            return result;
        }

        internal override void SetCommandParameters(IDbProvider provider, IDbCommand command, object[] paramValues)
        {
            // Parameter names are the inbound column names, in the same order as paramValues.
            var paramNames = new string[Transformation.InboundColumns.Count];
            for (int i = 0; i < Transformation.InboundColumns.Count; i++)
            {
                paramNames[i] = Transformation.InboundColumns[i].Name;
            }
            provider.SetParameterValues(command, paramNames, paramValues);
        }

        internal override IDbCommand BuildAccessCommand(IDbProvider provider)
        {
            var command = provider.CreateCommand();
            return command;
        }

        protected override string BuildRetrieveAllSql(IDbProvider provider)
        {
            var query = BuildQueryWithWhere();
            // There is no where condition here. Inbound fields precede outbound ones, so each row
            // carries its key values first and then its results.
            query.Select.SelectItems.AddRange(BuildInboundFields());
            query.Select.SelectItems.AddRange(BuildOutboundFields());
            return query.Generate(DbInfo);
        }

        internal override IDbCommand BuildCommand(IDbProvider provider)
        {
            var sql = BuildSql(provider);
            var command = provider.CreateCommand(sql);

            foreach (LookupTableColumn column in Transformation.InboundColumns)
            {
                // Declares each inbound column's parameter type under the same name that BuildSql
                // references through parameter markers.
                provider.AddParameterType(command, provider.GetParameterName(column.Name), column.CoreDbType);
            }
            return command;
        }

        private string BuildSql(IDbProvider provider)
        {
            var query = BuildQueryWithWhere();
            query.Select.SelectItems.AddRange(BuildOutboundFields());

            foreach (LookupTableColumn column in Transformation.InboundColumns)
            {
                AddFieldToWhereClause(provider, query, column);
            }

            this.CurrentQuery = query;
            return DbInfo.GenerateSql(query);
        }

        private void AddFieldToWhereClause(IDbProvider provider, SqlQuery query, LookupTableColumn column)
        {
            // A vector column is not matched by equality: rows whose vector expression is at most
            // the threshold are kept and ordered by that expression ascending.
            if (column.CoreDbType == CoreDbType.Vector)
            {
                AddVectorCondition();
                return;
            }

            query.Where.AddBinaryExpression(
                Transformation.LookupMeta.GetColumnName(column.Name),
                new SqlSnippetExpression(provider.GetParameterMarker(column.Name)));

            void AddVectorCondition()
            {
                var vectorExpression = provider.BuildVectorValueExpression(column.Name, Transformation.VectorComparisonOptions.Operator);
                SqlExpression condition = new SqlBinaryOperator
                {
                    Left = vectorExpression,
                    Right = new SqlConstant(Transformation.VectorComparisonOptions.Threshold),
                    Operator = SqlBinaryOperatorType.LessThanOrEqual,
                };
                query.Where.AddExpression(condition);

                query.OrderBy.Columns.Add(new SqlOrderByColumn(vectorExpression));
            }
        }

        private SqlQuery BuildQueryWithWhere()
        {
            var queryAliasName = Common.MakeValidName(Name);

            var provider = DbInfo.GetProvider();
            var value = provider.RunsOqlDirectly ? null : queryAliasName;
            var query = new SqlQuery(Transformation.TableInfo, value);
            query.From.AddHints("NOLOCK");

            return query;
        }

        private object[] ManageDynamicCache(object[] value, object[] paramValues, out string action)
        {
            action = STR_None;

            // A missing row, an empty array and a null first value all count as not found.
            if (value == null || value.Length == 0 || value[0] == null)
            {
                if (Transformation.IsDynamicCache)
                {
                    action = STR_Insert;
                    value = InsertDynamicCacheItem(paramValues);
                }
            }

            // Returns an empty array rather than null when nothing was inserted.
            return value ?? [];
        }

        private object[] InsertDynamicCacheItem(object[] paramValues)
        {
            object[] row = new object[Transformation.OutboundColumns.Count];

            // The lock makes check-then-add atomic: if a concurrent caller already inserted the
            // same parameter values, its row is returned, so each key set gets one id.
            lock (_Locker)
            {
                var result = LookupCache.Retrieve(paramValues);
                if (result != null)
                {
                    return result;
                }

                var id = Interlocked.Increment(ref LastKeyValue);

                // A KeyColumnIndex of -1 means no outbound column holds the key; the id is still
                // consumed from the counter.
                if (Transformation.KeyColumnIndex != -1)
                {
                    row[Transformation.KeyColumnIndex] = id;
                }

                // The new row has only the key set; every other outbound column stays null.
                LookupCache.AddSubsequent(paramValues, row);
            }

            return row;
        }

        public override object Process(RecordObject mapped)
        {
            var paramValues = GetFieldValues(mapped);

            object[] value = null;

            // Provider errors are logged on the record instead of failing it. This leaves value
            // null, so dynamic cache or unmapped handling takes over.
            try
            {
                value = RetrieveSingle(paramValues);
            }
            catch (DbProviderException ex)
            {
                mapped.Messages.Add(ex.Message, LogMessageType.Error);
            }

            if (Transformation.IsDynamicCache && value == null)
            {
                // Example: with the dynamic cache on and no row for key values (5), a row with a
                // new id is cached, and the referenced record's first field is set to Insert.
                value = ManageDynamicCache(null, paramValues, out var action);
                var record = Context.GetFromCacheOrCreate(mapped.Meta.GetReferencedAt(0));
                record.SetValue(0, action);
                mapped.SetReferenced(record);
            }

            if (value == null)
            {
                var record = HandleUnmappedValue(paramValues, mapped);
                if (record != null)
                {
                    // Each outbound column that is not also inbound receives the unmapped-value
                    // result.
                    foreach (LookupTableColumn column in Transformation.OutboundColumns.Where(item => !Transformation.InboundColumns.Contains(item)))
                    {
                        mapped.SetValue(column.Name, record);
                    }
                }
                return mapped;
            }

            // Example: with ElementMap [1, -1, 0], element 0 gets value[1], element 1 is left as
            // it is, and element 2 gets value[0].
            for (int i = 0; i < ElementMap.Length; i++)
            {
                if (ElementMap[i] >= 0)
                {
                    mapped.SetValue(i, value[ElementMap[i]]);
                }
            }
            return mapped;
        }

        /// <summary>
        /// No-op, as in AsyncProcessorBase.
        /// </summary>
        public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
        }

        public void Process(IDataflowTask task)
        {
            foreach (var output in GetOutput(task))
            {
                RaiseTaskCompleted(output, false);
            }
        }

        private IEnumerable<IDataObject> GetOutput(IDataflowTask task)
        {
            IDataObject mapped = task.Mapped;
            foreach (var output in GetOutput(mapped))
            {
                yield return output;
            }
        }

        private IEnumerable<IDataObject> GetOutput(IDataObject mapped)
        {
            var paramValues = GetFieldValues(mapped);
            // RetrieveMultiple yields one value array per matching row, and each array is wrapped
            // through ElementMap into an outbound object before being yielded.
            foreach (var lookupObject in RetrieveMultiple(paramValues).Select(valueArray => new LookupSimpleObject(Transformation.OutboundMeta, ElementMap, valueArray)))
            {
                yield return Context.GetFromCacheOrCreate(lookupObject);
            }
        }
    }
}
