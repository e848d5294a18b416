/*
 * Runs a SQL lookup for dataflow records. In the fixed form, a WHERE clause built from the lookup
 * conditions with positional parameters is added to the statement. In the parameterized form,
 * values are formatted straight into the statement text. Rows come from an optional cache, filled
 * at start or on first use, and otherwise from the database through pooled commands on a fresh
 * connection per lookup. Process(RecordObject) writes the matched columns into the record.
 * Process(IDataflowTask) emits one output record per matching row, and Process(name, args) returns
 * one column for a detached call. Each entry point first calls SetSQLStatement, so SqlStatement is
 * current before any command is prepared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace  Selmerel.Transfer
{
    internal class SqlStatementProcessor : CachedLookupProcessorDb, IDetachedProcessor, IAsyncSetProcessor
    {
        protected string SqlStatement;

        /// <summary>
        /// A null context returns early, leaving Cancellation and SqlStatement unset.
        /// </summary>
        public SqlStatementProcessor(DataflowRuntimeContext context, DataflowItemDataSqlStatementMap2 transformation) : base(context, transformation)
        {
            if (context == null)
            { 
                return;
            }

            // The token source whose token LoadData uses to take and return pooled commands.
            Cancellation = context.CancellationTokenSource;

            // Fixed statements are stored now, so SqlStatement already holds the text before
            // InitCommand builds a command from it.
            SetNonParameterizedStatement(context);
        }

        protected new DataflowItemDataSqlStatementMap2 Transformation
        {
            get => (DataflowItemDataSqlStatementMap2)base.Transformation;
            set => base.Transformation = value;
        }

        protected DatabaseInfo DbInfo => Transformation.DbInfo;
        protected IDbProvider Provider => Transformation.DbInfo.GetProvider();
        /// <summary>
        /// FillCache runs this statement as is, with no WHERE clause and no parameters, so it loads
        /// every source row.
        /// </summary>
        protected virtual string CacheFillStatement => SqlStatement;

        /// <summary>
        /// Fetches with the condition parameters and copies the input values onto each output row.
        /// Exceptions go to RaiseUnhandledException and are not rethrown.
        /// </summary>
        public void Process(IDataflowTask task)
        {
            try
            {
                SetSQLStatement((DataflowRuntimeContext)Context);

                var inputValues = GetInputValues(task.Mapped);
                var conditionParameters = GetConditionParameters(task.Mapped);

                foreach (var dataObject in GetOutput(conditionParameters, inputValues))
                {
                    RaiseTaskCompleted(dataObject);
                }
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
        }

        /// <summary>
        /// Detached lookup. args[i] goes to the layout slot of InputFields[i], and condition
        /// parameters are then read from their own slots. For example, with InputFields[0].Index =
        /// 3 and ConditionParameters[0].Index = 3, args[0] becomes condParams[0]. It returns the
        /// ReturnFieldIndex column of the first row, or null when nothing matched.
        /// </summary>
        public object Process(string name, object[] args)
        {
            SetSQLStatement((DataflowRuntimeContext)Context);

            // Sized to the whole layout so any field index can be used as a slot; slots with no
            // argument stay null.
            var paramValues = new object[Transformation.Layout.Fields.Count];
            for (int i = 0; i < Transformation.DetachedParameters.Length; i++)
            {
                var field = Transformation.InputFields[i];
                paramValues[field.Index] = args[i];
            }

            var condParams = new object[Transformation.ConditionParameters.Length];

            for (int i = 0; i < Transformation.ConditionParameters.Length; i++)
            {
                var field = Transformation.ConditionParameters[i];
                condParams[i] = paramValues[field.Index];
            }

            var result = RetrieveValue(condParams);
            if (result != null && result.Length > 0)
            {
                return result[Transformation.ReturnFieldIndex];
            }

            return null;
        }

        /// <summary>
        /// Creates and initializes the cache only when caching is on. The exception handler is
        /// attached before Initialize, so failures during initialization are reported too.
        /// </summary>
        protected override void InitializeCache()
        {
            if (Transformation.IsCaching)
            {
                LookupCache = new LookupCacheProcessor(Context, Transformation, Transformation.LookupConditions);
                LookupCache.UnhandledException += (_,info) => RaiseUnhandledException(info);
                LookupCache.Initialize();

                // A full fill runs for a Persisted cache whose file is new (LookupCache.NewFile),
                // or for any non-persisted cache that loads at start. A static or dynamic cache
                // that loads on first use starts empty.
                bool persistedCacheInitNotRequired = Transformation.CacheType == LookupCacheType.Persisted && LookupCache.NewFile;
                bool staticCacheInitRequired = Transformation.CacheType != LookupCacheType.Persisted && Transformation.LoadType == LookupCacheLoadType.LoadAtStart;

                // EndOfInitialInput is called only after a fill, once every source row has been
                // added.
                if (persistedCacheInitNotRequired || staticCacheInitRequired)
                {
                    FillCache();
                    LookupCache.EndOfInitialInput();
                }
            }
        }

        /// <summary>
        /// Writes the lookup columns into the record itself and returns it. A missing row or an
        /// all-null row goes to HandleUnmappedValue instead.
        /// </summary>
        public override object Process(RecordObject mapped)
        {
            try
            {
                SetSQLStatement((DataflowRuntimeContext)Context);

                var inputValues = GetInputValues(mapped);
                var conditionParameters = GetConditionParameters(mapped);

                var result = RetrieveValue(conditionParameters);

                if (result == null || result.AreAllValuesNull())
                {
                    var convertedValue = HandleUnmappedValue(inputValues, mapped);

                    // A replacement value is written only for a single lookup field and only when
                    // it is not null; otherwise the lookup fields keep their current values.
                    if (convertedValue != null && Transformation.LookupFields.Length == 1)
                        SetDbValues(mapped, new[] { convertedValue });

                    return mapped;
                }


                SetDbValues(mapped, result);
            }
            // if the exception is of TransferRecordException type,
            // do not log an error message as it's essentially the same message as
            // which was already logged.
            catch (TransferRecordException)
            {
                throw;
            }
            catch (CPException ex)
            {
                // CPException resets every outbound value to null and logs the error on the record
                // rather than throwing.
                mapped.SetValues(new object[Transformation.OutboundMeta.Elements.Count]);
                mapped.Messages.Add(new LogMessageInfo(
                    -99,
                    null,
                    string.Format(Localizable.Messages.ErrorInSQLStatementLookupP0P1.Text, Name, ex.Message), Name));
            }

            return mapped;
        }

        /// <summary>
        /// values[i] goes to LookupFields[i].Index, so result columns must come in LookupFields
        /// order, and values needs at least that many entries.
        /// </summary>
        protected virtual void SetDbValues(RecordObject record, object[] values)
        {
            for (int i = 0; i < Transformation.LookupFields.Length; i++)
            {
                var field = Transformation.LookupFields[i];

                record.SetValue(field.Index, values[i]);
            }
        }

        /// <summary>
        /// A parameterized map rebuilds SqlFormatStatement from the current context on every call;
        /// a fixed map reuses SqlStatement.
        /// </summary>
        private void SetSQLStatement(DataflowRuntimeContext context)
        {
            if (Transformation.IsParametered)
            {
                Transformation.UpdateParameterization(context);
                SqlStatement = Transformation.SqlFormatStatement;
            }
            else
            {
                SqlStatement = Transformation.SqlStatement;
            }
        }

        private void SetNonParameterizedStatement(DataflowRuntimeContext context)
        {
            if (Transformation.IsParametered)
                return;

            SqlStatement = Transformation.SqlStatement;
        }

        #region Initialization

        /// <summary>
        /// Builds a pooled command. For a parameterized map it has only the timeout, because its
        /// text is set per lookup in SetCommandTextWithParameters.
        /// </summary>
        internal override IDbCommand InitCommand()
        {
            IDbCommand command = Provider.CreateCommand();
            command.CommandTimeout = DbInfo.CommandTimeOut;

            if (Transformation.IsParametered)
                return command;

            var statement = SqlStatement;

            var whereStatement = BuildWhere();
            // Adds AND when the statement already has a WHERE with whitespace on both sides, and
            // WHERE otherwise. For example, "SELECT a FROM t" becomes "SELECT a FROM t\nWHERE
            // <conditions>".
            statement += Regex.IsMatch(statement, @"\sWHERE\s", RegexOptions.IgnoreCase) ? "\nAND " + whereStatement : "\nWHERE " + whereStatement;
            command.CommandText = statement;

            // Adds one parameter per condition parameter, numbered from 0 to match the markers
            // BuildWhere numbers from 0. No value is set here; SetParameterValues fills it before
            // each run.
            for (int i = 0; i < Transformation.ConditionParameters.Length; i++)
            {
                DbLayoutField field = (DbLayoutField)Transformation.ConditionParameters[i];
                AddParameter(command, field, i);
            }

            return command;
        }

        /// <summary>
        /// The name comes from the provider for the position, and the type from the field's data
        /// type.
        /// </summary>
        protected void AddParameter(IDbCommand command, DbLayoutField field, int index)
        {
            var parameter = Provider.CreateParameter(Provider.GetParameterName(index.ToString()), field.FieldDataType.GetCoreDbType());
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Joins one "column operator marker" term per lookup condition with "\nAND ". For example,
        /// two conditions give: column1 op marker0, then a new line with AND column2 op marker1.
        /// </summary>
        protected virtual string BuildWhere()
        {
            StringBuilder builder = new StringBuilder();
            int counter = 0;

            foreach (LookupCondition condition in Transformation.LookupConditions)
            {
                // Finds the layout field for the condition's DbElementName, which supplies the
                // column name.
                DbLayoutField field = (DbLayoutField)Transformation.Layout.Fields[condition.DbElementName, true];

                if (builder.Length != 0)
                {
                    builder.Append("\nAND ");
                }

                // The column is double-quoted when the provider needs it.
                if (Provider.ColumnNeedQuotes)
                {
                    builder.Append($"\"{field.ColumnName}\"");
                }
                else
                {
                    builder.Append(field.ColumnName);
                }

                builder.Append(" ");
                builder.Append(EnumProcessor.GetDescription(condition.Operator));
                builder.Append(" ");
                // The marker number counts up per condition, so the nth condition binds to
                // parameter n.
                builder.Append(Provider.GetParameterMarker((counter++).ToString()));
            }

            return builder.ToString();
        }
        #endregion

        #region Input Related

        /// <summary>
        /// Values come back in InputFields order, one per input field.
        /// </summary>
        protected virtual object[] GetInputValues(IDataObject obj)
        {
            var values = new object[Transformation.InputFields.Length];
            for (int i = 0; i < Transformation.InputFields.Length; i++)
            {
                values[i] = obj.GetValue(Transformation.InputFields[i].Index);
            }

            return values;
        }

        protected virtual object[] GetConditionParameters(IDataObject obj)
        {
            var values = new object[Transformation.ConditionParameters.Length];
            for (int i = 0; i < Transformation.ConditionParameters.Length; i++)
            {
                values[i] = obj.GetValue(Transformation.ConditionParameters[i].Index);
            }

            return values;
        }

        /// <summary>
        /// Writes input values back onto an output record at each input field's index, in the same
        /// order GetInputValues read them.
        /// </summary>
        private void SetInputValues(RecordObject obj, object[] values)
        {
            for (int i = 0; i < Transformation.InputFields.Length; i++)
            {
                obj.SetValue(Transformation.InputFields[i].Index, values[i]);
            }
        }

        #endregion

        #region Value Fetching

        /// <summary>
        /// Returns one row, or null when nothing matched.
        /// </summary>
        private object[] RetrieveValue(object[] inputValues)
        {
            object[] cachedVal = null;

            if (Transformation.IsCaching)
            {
                // A cache filled at start or a persisted cache is complete, so a cache miss
                // returns the cache's answer with no database query.
                if (Transformation.LoadType == LookupCacheLoadType.LoadAtStart || 
                    Transformation.CacheType == LookupCacheType.Persisted)
                {
                    return LookupCache.Retrieve(inputValues);
                }

                cachedVal = LookupCache.Retrieve(inputValues);
            }

            if (cachedVal != null)
            {
                return cachedVal;
            }

            var retrievedValue = RetrieveSingleValueFromDb(inputValues);
            // With first-use loading, the database result is stored even when it is null.
            if (Transformation.IsCaching && Transformation.LoadType == LookupCacheLoadType.LoadOnFirstUse)
            {
                LookupCache.AddSubsequent(inputValues, retrievedValue);
            }
            return retrievedValue;
        }

        /// <summary>
        /// Returns every matching row. An empty cache result counts as a miss, except for the
        /// complete caches.
        /// </summary>
        private IEnumerable<object[]> RetrieveMultipleValues(object[] inputValues)
        {
            if (Transformation.IsCaching)
            {
                if (Transformation.LoadType == LookupCacheLoadType.LoadAtStart ||
                    Transformation.CacheType == LookupCacheType.Persisted)
                {
                    return LookupCache.RetrieveMultiple(inputValues).ToArray();
                }

                var values = LookupCache.RetrieveMultiple(inputValues).ToArray();
                // A miss queries the database below.
                if (values.Length != 0)
                {
                    return values;
                }
            }

            var result = RetrieveMultipleValuesFromDb(inputValues);

            // The rows are made into one array, so the array given to the cache is the same one
            // returned.
            if (Transformation.IsCaching)
            {
                var resultArray = result.ToArray();

                LookupCache.AddSubsequent(inputValues, (IEnumerable<object[]>)resultArray);

                return resultArray;
            }

            return result;
        }

        /// <summary>
        /// A parameterized map puts values into the command text; a fixed map sets the positional
        /// parameter values.
        /// </summary>
        private void PrepareCommand(object[] paramValues, IDbCommand command)
        {
            if (Transformation.IsParametered)
                SetCommandTextWithParameters(paramValues, command);
            else
                SetParameterValues(paramValues, command);

        }

        /// <summary>
        /// Binds values by position to the parameters InitCommand created, so paramValues must
        /// follow ConditionParameters order.
        /// </summary>
        private void SetParameterValues(object[] paramValues, IDbCommand command)
        {
            for (int i = 0; i < paramValues.Length; i++)
            {
                var param = (IDataParameter)command.Parameters[i];
                // For DB2, each parameter is renamed to its 1-based position, so index 0 becomes
                // "1".
                if (Provider.ProviderType == DataProviderType.DB2)
                    param.ParameterName = (i + 1).ToString();

                // Null becomes DBNull; any other value is converted to the condition field's data
                // type, so for example "42" becomes 42 for an integer field.
                param.Value = paramValues[i] == null ? DBNull.Value : Convert.ChangeType(paramValues[i], Transformation.ConditionParameters[i].FieldDataType);
            }
        }

        /// <summary>
        /// Each value is first turned into the provider's database text, then placed into the {0},
        /// {1}, and so on placeholders of SqlStatement.
        /// </summary>
        private void SetCommandTextWithParameters(object[] paramValues, IDbCommand command)
        {
            ProcessParamValuesForDb(paramValues, Provider);
            // ProcessParamValuesForDb has already overwritten paramValues in place, so the
            // caller's array now holds the formatted strings.
            command.CommandText = string.Format(SqlStatement, paramValues);
        }

        private void ProcessParamValuesForDb(object[] paramValues, IDbProvider provider)
        {
            for (var i = 0; i < paramValues.Length; i++)
            {
                paramValues[i] = provider.GetDatabaseString(paramValues[i], Transformation.DbInfo, true);
            }
        }

        /// <summary>
        /// Opens a connection for this one lookup. LoadData makes the rows into an array before the
        /// connection is disposed.
        /// </summary>
        private object[] RetrieveSingleValueFromDb(object[] paramValues)
        {
            using var connection = Transformation.DbInfo.CreateAndOpenConnection(Context.ProcessId);

            return LoadData(paramValues, connection).FirstOrDefault();
        }
        private IEnumerable<object[]> RetrieveMultipleValuesFromDb(object[] paramValues)
        {
            using var connection = Transformation.DbInfo.CreateAndOpenConnection(Context.ProcessId);
            return LoadData(paramValues, connection).ToArray();
        }
        #endregion

        /// <summary>
        /// Takes a command from the pool, runs it on the given connection with the map's
        /// multiple-match option, and returns all rows as an array. The command is always returned
        /// to the pool.
        /// </summary>
        protected IEnumerable<object[]> LoadData(object[] paramValues, IDbConnection connection)
        {
            try
            {
                // Blocks until a command is free; cancelling the token makes it stop waiting.
                var command = CommandPool.Take(Cancellation.Token);

                try
                {
                    PrepareCommand(paramValues, command);
                    command.Connection = connection;
                    return LoadData(command, Transformation.MultipleMatchesFoundOption).ToArray();
                }
                catch (TransferException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure is wrapped as a TransferException naming the map. This
                    // includes a cancellation raised while the command runs.
                    throw new TransferException(string.Format(Localizable.Messages.ErrorExecutingSQLStatementMapP0_P1.Text, Transformation.Name, ex.Message), ex);
                }
                finally
                {
                    if (command != null)
                        CommandPool.Add(command, Cancellation.Token);
                }

            }
            catch (OperationCanceledException)
            {
                // Only a cancellation from taking or returning the pooled command reaches this
                // catch, and it gives no rows.
                return Array.Empty<object[]>();
            }
        }

        /// <summary>
        /// Loads every source row with its own non-pooled command and adds each to the cache under
        /// its key columns.
        /// </summary>
        private void FillCache()
        {
            using (IDbConnection conn = Transformation.DbInfo.CreateAndOpenConnection(Context.ProcessId))
            {
                // The fill statement has no parameters and returns all rows, whatever the map's
                // multiple-match option.
                using (IDbCommand command = Transformation.DbInfo.GetProvider().CreateCommand(CacheFillStatement, conn, (IDbTransaction)null))
                {
                    command.CommandTimeout = Transformation.DbInfo.CommandTimeOut;

                    // loading all data from source and adding to the cache
                    foreach (var item in LoadData(command, MultipleRecordsFoundOption.ReturnAll))
                    {
                        var keyValues = GetKeyValues(item);

                        // Rows whose key columns are all null are skipped.
                        if (!keyValues.AreAllValuesNull())
                            LookupCache.AddInitial(keyValues, item);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the comparer's key columns from a row. For example, KeyFieldIndexes {2, 0} on the
        /// row {"a", "b", "c"} gives {"c", "a"}.
        /// </summary>
        private object[] GetKeyValues(object[] item)
        {
            var keyValues = new object[Transformation.Comparer.Count];

            for (int i = 0; i < keyValues.Length; i++)
            {
                keyValues[i] = item[Transformation.Comparer.KeyFieldIndexes[i]];
            }

            return keyValues;
        }

        /// <summary>
        /// Nulls replace DBNull values. ReturnFirst stops after the first row, ReturnLast yields only
        /// the final row, and any other option yields all rows.
        /// </summary>
        private IEnumerable<object[]> LoadData(IDbCommand command, MultipleRecordsFoundOption mrf)
        {
            // The reader is opened when the enumeration starts and is disposed when it ends. The
            // callers here finish enumerating inside their connection's using block.
            using var dataReader = Provider.ExecuteReader(command);

            object[] tempValues = null;
            while (dataReader.Read())
            {
                // A new array for each row, so a row already returned is not overwritten by the
                // next Read.
                var currentValues = new object[dataReader.FieldCount];
                dataReader.GetValues(currentValues);

                // replace DBNull values by null
                for (var i = 0; i < currentValues.Length; i++)
                    if (currentValues[i] is DBNull)
                        currentValues[i] = null;

                if (mrf == MultipleRecordsFoundOption.ReturnFirst)
                {
                    yield return currentValues;
                    yield break;
                }

                // Only the most recent row is kept; it is returned after the loop, so zero rows
                // return nothing.
                if (mrf == MultipleRecordsFoundOption.ReturnLast)
                {                       
                    tempValues = currentValues;
                    continue;
                }
                
                yield return currentValues;
            }

            if (tempValues != null)
            {
                yield return tempValues;
            }
        }
        
        /// <summary>
        /// Runs lazily: the rows are fetched when the first output record is requested.
        /// </summary>
        private IEnumerable<IDataObject> GetOutput(object[] conditionParameters, object[] inputValues)
        {
            var outputToReturn = RetrieveMultipleValues(conditionParameters);
            foreach (object[] val in outputToReturn)
            {
                RecordObject rec = Context.GetFromCacheOrCreate(Transformation.OutboundMeta);
                rec.SetValues(val);
                // Input values are written after the row values, so at the input field indexes
                // they replace the row's values.
                SetInputValues(rec, inputValues);
                yield return rec;
            }

        }
    }
}
