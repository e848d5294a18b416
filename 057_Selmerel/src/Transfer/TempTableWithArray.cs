/*
 * Buffers rows column by column and inserts them into a temporary table with one array-bound
 * command per batch. OnInitialize creates one value list per data field. OnAddRecord appends each
 * field's value to its list under _Locker and writes when the first list reaches BatchCount, and
 * OnCompleteAdding writes what is left. WriteBatch binds each list as the array value of the
 * matching InsertCommand parameter, runs the command once for all buffered rows and clears the
 * lists only if it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class TempTableWithArray : TempTable
    {
        /// <summary>
        /// Outer index is the field position in DataFields, inner index the row in the current
        /// batch; every inner list grows by one per record, so all stay the same length.
        /// </summary>
        protected List<List<object>> _RecordsToBeWritten;
        public TempTableWithArray(TableWriterContext context)
            : base(context)
        {
        }

        protected override void OnAddRecord(RecordObject record)
        {
            lock (_Locker)
            {
                for (int i = 0; i < DataFields.Length; i++)
                {
                    var field = DataFields[i];
                    var value = record[field.Index];
                    _RecordsToBeWritten[i].Add(value);
                }

                // Example: with BatchCount 500 the 500th record triggers a write. WriteBatch
                // re-enters _Locker on the same thread, which a C# lock allows.
                if (_RecordsToBeWritten[0].Count >= BatchCount)
                {
                    WriteBatch();
                }

            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _RecordsToBeWritten = new List<List<object>>(DataFields.Length);
            for (int i = 0; i < DataFields.Length; i++)
            {
                _RecordsToBeWritten.Add(new List<object>());
            }
        }

        protected override void OnCompleteAdding()
        {
            WriteBatch();
        }

        protected void WriteBatch()
        {
            var connection = ConnectionPool.AcquireConnection();
            try
            {
                WriteBatch(connection);
            }
            finally
            {
                if (connection != null)
                {
                    ConnectionPool.ReleaseConnection(connection);
                }
            }
        }

        /// <summary>
        /// Returns at once if nothing is buffered. Parameter i is bound to the list for field i, so
        /// InsertCommand must have no more parameters than DataFields has entries.
        /// </summary>
        protected void WriteBatch(IDbConnection connection)
        {
            if (_RecordsToBeWritten[0].Count == 0)
            {
                return;
            }

            lock (_Locker)
            {
                var provider = DbInfo.GetProvider();
                try
                {
                    for (int i = 0; i < InsertCommand.Parameters.Count; i++)
                    {
                        provider.SetParameterValue(InsertCommand, i, _RecordsToBeWritten[i].ToArray(), DataType.Unknown);
                    }

                    InsertCommand.Connection = connection;
                    InsertCommand.Transaction = Transaction;
                    // The row count passed is the length of the first list.
                    var result = provider.ExecuteBulkCommand(InsertCommand, _RecordsToBeWritten[0].Count);

                    // A non-OK status in the first result entry aborts the batch with
                    // WriterException.
                    if (result != null && result[0] != RowStatus.OK)
                    {
                        var message = Localization.Localizable.Messages.BulkWriterEncounteredSchemaConstraintErrorWhileInsertingIntoTempTable.Text;

                        throw new WriterException(message);
                    }

                    // success reset the batch
                    for (int i = 0; i < InsertCommand.Parameters.Count; i++)
                    {
                        _RecordsToBeWritten[i].Clear();
                    }
                }
                catch (DbProviderException ex)
                {
                    // Provider and invalid-operation errors become WriterException, and the
                    // buffered rows are kept because clearing happens only after success.
                    var message = string.Format(Localization.Localizable.Messages.BulkWriterEncounteredErrorWhileInsertingIntoTempTable_P0.Text, ex.Message);
                    throw new WriterException(message, ex);
                }
                catch (InvalidOperationException ex)
                {
                    var message = string.Format(Localization.Localizable.Messages.BulkWriterEncounteredErrorWhileInsertingIntoTempTable_P0.Text, ex.Message);
                    throw new WriterException(message, ex);
                }

                var cmd = provider.CreateCommand(string.Format("select count(*) from {0}",TableNameForSql), connection, Transaction);
                var result1 = cmd.ExecuteScalar();
            }
        }
    }
}
