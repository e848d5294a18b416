/*
 * Runs one SQL statement per input record by filling a format template with the record's values
 * and executing it as a non-query. Open initializes the connection manager and caches the
 * template, so Process and Write rely on Open having run first. Process skips errored records when
 * configured to, gives each record an increasing index and hands it to Write. RunStatementOnDb
 * then acquires a connection, substitutes the values, executes in the current transaction and
 * always returns the connection and raises write-completed. Provider errors become record messages
 * and fail the writer only in transactional rollback-on-error mode.
 */
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    using System.Data;
    using Dataflow;

    /// <summary>
    /// Handles execution of SQL statements that are just built by 
    /// combining constants and input record field values. Does
    /// always expect at least one record as input.
    /// </summary>
    internal class DBWriterSqlQuery : DbWriterWithConnection
    {
        /// <summary>
        /// Hides the base layout with a typed view of the stored _Layout; the getter yields null if
        /// the stored layout is not a SqlQueryLayoutDestination.
        /// </summary>
        public SqlQueryLayoutDestination Layout
        {
            get => _Layout as SqlQueryLayoutDestination;
            set => _Layout = value;
        }

        private readonly DataflowItemDataDestinationSqlQuery ItemData;
        private string SqlStatement;

        /// <param name="itemData">Additional args pack</param>
        /// <param name="connection">This connection can be from another strand</param>
        public DBWriterSqlQuery(DataflowItemDataDestinationSqlQuery itemData, IDbConnection connection, DataflowRuntimeContext context) : base(itemData.Layout as SqlQueryLayoutDestination, context, connection)
        {
            ItemData = itemData;
        }

        public DBWriterSqlQuery(DataflowItemDataDestinationSqlQuery itemData, IFlowRuntimeContext context, SharedConnection connection = null) : base(itemData.Layout as SqlQueryLayoutDestination, context, connection)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// Returns a bare command from the layout's provider, with no text, connection or
        /// transaction set.
        /// </summary>
        internal IDbCommand InitCommand()
        {
            var provider = Layout.DbInfo.GetProvider();
            var command = provider.CreateCommand();

            return command;
        }

        public override void Process(RecordObject record)
        {
            // Skipped records are still counted as errors and reported as completed, so completion
            // is raised for every input record.
            if (record.HasErrors && Options.DoNotProcessRecordsWithErrors)
            {
                ConnectionManager.IncrementErrorCount();
                RaiseWriteCompleted(record);

                return;
            }

            // Indexing records as soon as they leave Write buffer
            // There can be other threads that update the index
            record.RecordIndex = Interlocked.Increment(ref IndexLastWritten);

            Write(record);
            TraceWriter.WriteRecordTrace(TraceEvent.Sql, Name, record);
        }

        // Formats SQL statement by differentiating 
        // if input record object is parent or child.
        protected override void Write(RecordObject recordObject)
        {
            var paramValues = GetValues(recordObject);
            // SqlStatement stays null until Open assigns the template.
            var deferredSqlStatement = SqlStatement;
            RunStatementOnDb(recordObject, paramValues, deferredSqlStatement);

            if (recordObject.HasErrors) ConnectionManager.IncrementErrorCount();
        }

        private void ProcessParamValuesForDb(object[] paramValues, IDbProvider provider)
        {
            // When empty-string output is requested the values pass through unchanged; otherwise
            // each slot is replaced in place by the provider's GetDatabaseNull result before
            // formatting.
            if (ItemData.WriterOptions.WriteNullStringAsEmptyString) return;

            for (int i = 0; i < paramValues.Length; i++)
            {
                paramValues[i] = provider.GetDatabaseNull(paramValues[i]);
            }
        }
        private void RunStatementOnDb(RecordObject recordObject, object[] paramValues, string resolvedStatement)
        {
            var conn = AcquireConnection();
            string debugSqlStatement = string.Empty;

            try
            {
                ProcessParamValuesForDb(paramValues, Layout.DbInfo.GetProvider());
                // Values are inserted into the text by position, not bound as parameters; e.g.
                // template "DELETE FROM T WHERE Id = {0}" with values [42] gives "DELETE FROM T
                // WHERE Id = 42".
                debugSqlStatement = string.Format(resolvedStatement, paramValues);

                // The command comes from the provider of Layout.WriterOptions.DbInfo, while value
                // conversion above used Layout.DbInfo.
                var provider = Layout.WriterOptions.DbInfo.GetProvider();
                using (var cmd = provider.CreateCommand(debugSqlStatement, conn, ConnectionManager.Transaction))
                {
                    cmd.CommandTimeout = Options.DbInfo.CommandTimeOut;
                    provider.ExecuteNonQuery(cmd);
                }

                TraceWriter.WriteRecordTrace(TraceEvent.Sql, Name, debugSqlStatement);
            }
            catch (DbProviderException e)
            {
                // The formatted statement is appended so the record message shows the exact SQL
                // that failed.
                string errorMessage = $"{e.Message} SQL Command : {debugSqlStatement}";

                var messageModel = new LogMessageInfo
                {
                    Message = errorMessage,
                    ProcessingStep = Layout.Name,
                    FieldIndex = -1
                };

                recordObject.Messages.Add(messageModel);

                // Make writer fail only if transactions are on and the action is to roll back on error
                if (Options.UseTransactions && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors)
                {
                    throw new WriterException(e.Message, e);
                }
            }
            finally
            {
                // Runs on success, on a swallowed error and on the rethrown WriterException alike,
                // so the connection is always handed back and completion always raised.
                ReturnConnection(conn);
                RaiseWriteCompleted(recordObject);
            }
        }

        private object[] GetValues(RecordObject recordObject)
        {
            return recordObject.Values;
        }

        /// <summary>
        /// Replaces the base Open: it initializes the connection manager directly and caches the
        /// format template used by every later Write.
        /// </summary>
        public override void Open()
        {
            ConnectionManager.Initialize();
            SqlStatement = Layout.FormatStatement;
        }
    }
}
