namespace Selmerel.Transfer
{
	using System;
	using System.Data;
    using System.Text;
    using System.Threading;
    using System.Collections.Generic;
    using System.Linq;
	using Core;
    using Localization;

	internal abstract class DbCommandBase : ProcessorBase
	{
		private IDbCommand _DbCommand;

		protected DbCommandBase(CommandSetBase commandSet)
		{
			// The command set has to carry a writer, because the flow context is read from it
			// here.
			CommandSet = commandSet;
			Context = commandSet.Writer.Context;
		}

		public CommandSetBase CommandSet { get; set; }

		#region Properties

		/// <summary>
		/// Created lazily on first access and cached, so later calls return the same command.
		/// </summary>
		public IDbCommand DbCommand => _DbCommand ?? (_DbCommand = Provider.CreateCommand());

        protected DbLayout Layout => CommandSet.Layout;

		protected DbWriterOptions WriterOptions => CommandSet.Options;

		protected DatabaseInfo DbInfo => WriterOptions.DbInfo;

		protected IDbProvider Provider => DbInfo.GetProvider();

		#endregion

		protected override void OnClose()
        {
			// Reading DbCommand here creates a command if none was made yet, so the check does not
			// stop one from being created.
			if (DbCommand != null && !Disposed)
				DbCommand.Dispose();
		}

		/// <summary>
		/// Releases the unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed
		/// and unmanaged resources; <c>false</c> to release only unmanaged
		/// resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Closes only when disposing explicitly, since closing touches managed objects.
			if (disposing)
				Close();
			base.Dispose(disposing);
		}

		protected void RaiseWriteCompleted(RecordObject record)
        {
			CommandSet.RaiseWriteCompleted(record);
		}

		/// <summary>
		/// Builds key where part of update statement without the parameters, to be used by all databases Except Access.
		/// For Access, ConvertAndAppendFieldValueForAccess method should be used.
		/// </summary>
		/// <param name="stmt">StringBuilder where part of update statement will be added.</param>
		/// <param name="record" />
		/// Current record.
		protected void BuildKeyWhereWithoutParameters(StringBuilder stmt, RecordObject record)
        {
			// Key fields are joined with AND and compared by literal value, with no parameters.
			// Two keys give "WHERE a = 1 AND b = 'x'".
			stmt.Append("WHERE ");

			var first = true;
			foreach (string keyFieldName in WriterOptions.KeyFields)
            {
				var field = Layout.Fields[keyFieldName, true] as DbLayoutField;

				string fieldValue;
				// A null key value would produce an unmatched WHERE, so the record is flagged with
				// a message and rejected.
				if (record[field.Index] == null)
                {
					string message = string.Format(Localizable.Messages.FieldP0IsSpecifiedAsKeyFieldForMatchingRecords.Text, Layout.Fields[field.Index].Name);

					// The message tells apart a mapped field with no source value from a field
					// that has no mapping.
					if (Layout.MappedFields[field.Index])
                    {
						message += Localizable.Messages.ButSourceRecordDoesNotHaveAnyValueForThisField.Text;
					}
					else
                    {
						message += Localizable.Messages.ButRecordDoesNotHaveAnyValueForThisFieldBecauseItHasNoMappingDefined.Text;
					}

					record.Messages.Add(new LogMessageInfo(field.Index, Layout.Fields[field.Index].Name, message, ProcessingStep.Writing));
					throw new WriterRecordException(record);
				} 

				// The separator is written before the Access branch runs, so both branches share
				// the same AND placement.
				if (first)
					first = false;
				else
					stmt.Append(" AND ");

				// For OleDb the value may be appended already converted to its column type; if so,
				// the generic literal is skipped.
				if (ConvertAndAppendFieldValueForAccess(stmt, record, field))
					continue;

                fieldValue = Common.GetDatabaseString(record[field.Index]);
				
				stmt.Append($"{WriterOptions.DbInfo.BuildColumnName(field.ColumnName)} = {fieldValue}");
			}
		}

		/// <summary>
		/// Builds key where part of update statement for Access database.
		/// </summary>
		/// <param name="stmt">StringBuilder where part of update statement will be added.</param>
		/// <param name="field">Field for which to return where clause</param>
		/// <param name="record" />
		/// Current record.
		private bool ConvertAndAppendFieldValueForAccess(StringBuilder stmt, RecordObject record, DbLayoutField field)
        {
			// Returns true only when it has appended the clause itself. Callers fall back to the
			// generic literal when it returns false.
			var val = record[field.Index];

            // Converts only string values bound for non-string columns on OleDb. Every other value
            // keeps the generic path.
            if (WriterOptions.DbInfo.DataProvider == DataProviderType.Oledb && val != null && val is string && field.DataType != DataType.String)
            {
				try
                {
					var systemType = field.DataType.GetSystemType();
					val = Convert.ChangeType(val, systemType);
                    var fieldValue = WriterOptions.DbInfo.GetProvider().GetDatabaseString(val, WriterOptions.DbInfo);
					stmt.Append($"{WriterOptions.DbInfo.BuildColumnName(field.ColumnName)} = {fieldValue}");
                    return true;
				} 
				catch
                {
					// A failed conversion is not an error here; the caller writes the raw value
					// instead.
					return false;
				}
			}
			return false;
		}

		protected IDbConnection AcquireConnection()
		{
			return CommandSet.AcquireConnection();
		}

		protected void ReleaseConnection(IDbConnection connection)
		{
			CommandSet.ReleaseConnection(connection);
		}

		protected void CheckConnectionState(IDbConnection connection)
		{
			// A missing connection and a closed one throw different messages, so the cause shows
			// in the log.
			if(connection == null)
				throw new WriterException(Localizable.Messages.DatabaseConnectionIsNotProvided.Text);

			if(connection.State != ConnectionState.Open)
				throw new WriterException(Localizable.Messages.DatabaseConnectionIsNotOpen_ItMayHaveBeenClosedDueToAPreviousError.Text);
		}
	}

	/// <summary>
	/// Base class for all DbWriter command classes.
	/// </summary>
	internal abstract class DbWriterCommandBase : DbCommandBase
    {
        /// <summary>
        /// Defaults to true; subclasses can turn it off to suppress per-record completion events.
        /// </summary>
        public bool DoRaiseWriteCompleted { get; set; } = true;

		private DbStatement _WriteStatement;

		protected DbWriterCommandBase(CommandSetBase commandSet) : base(commandSet)
        {
		}

		public abstract void Execute(RecordObject record);

		protected DbStatement WriteStatement
        {
			get => _WriteStatement;
            set
            {
				_WriteStatement = value;
				// Assigning a statement builds it into the shared DbCommand at once, so DbCommand
				// must be creatable at that point.
				WriteStatement.Build(DbCommand);
			}
		}

		protected virtual DatabaseAction DatabaseAction => DatabaseAction.Inserted;

		protected TableInfo TableInfo => WriterOptions.TableInfo;

		protected virtual TableWriterContext CreateTableWriterContext()
		{
			// Key names are copied into an array, so the context keeps its own snapshot of them.
			return new TableWriterContext()
			{
				DbInfo = DbInfo,
				DbLayout = (DbLayout)CommandSet.Writer.Layout,
				TableName = Provider.BuildTableName(WriterOptions.TableInfo),
				FlowContext = Context,
				KeyFieldNames = WriterOptions.KeyFields.ToArray(),
				BatchSize = WriterOptions.BulkInsertBatchSize,
				ConnectionProvider = CommandSet.WriteStrategy,
				DbWriter = CommandSet.Writer,
				DbAction = DatabaseAction
			};
		}

		/// <summary>
		/// Builds part of update statement without the parameters, to be used by all databases Except Access.
		/// For Access, BuildSetsForAccess should be used.
		/// </summary>
		/// <param name="stmt">StringBuilder where part of update statement will be added.</param>
		protected void BuildSetsWithoutParameters(StringBuilder stmt, RecordObject record)
        {
			var first = true;

			for (int i = 0; i < Layout.Fields.Count; i++)
            {
				var field = Layout.Fields[i] as DbLayoutField;

				// A column is set only when the writer allows updating it and the record marks it
				// as changed, so unchanged fields stay out of SET.
				if ((CommandSet.WriteStrategy.Writer.IsUpdateable(i, true)) && record.FieldNeedsUpdate[field.Index])

				{
					if (first)
						first = false;
					else
						stmt.Append(",");

					// Each entry is "fullColumn = value " and entries are separated by commas.
					stmt.Append($"{WriterOptions.DbInfo.GetProvider().BuildFullColumnName(WriterOptions.DbInfo, WriterOptions.TableInfo.Schema, WriterOptions.TableInfo.Name, field.ColumnName)} = ");

					var fieldValue = DbInfo.GetProvider().GetDatabaseString(record[field.Index], DbInfo);
					stmt.Append(fieldValue);

                    stmt.Append(" ");
				}
			}
		}

		private bool ShouldBeSkipped(DbLayoutField field) => WriteStatement.ShouldBeSkipped(field);

		private int _CompleteWritingCalled;

		/// <summary>
		/// Signals that all data has been sent to the command. This could mean the last batch of data be processed here.
		/// </summary>
		public void CompleteWriting()
		{
			// Only the first call does anything, even if several threads call it at once or
			// OnClose calls it again.
			if (Interlocked.Increment(ref _CompleteWritingCalled) > 1)
				return;
			OnCompleteWriting();
		}

		/// <summary>
		/// Signals that all data has been sent to the command. This could mean the last batch of data be processed here.
		/// </summary>
		protected virtual void OnCompleteWriting()
        {
		}

		protected DataTable CreateDataTable()
		{
			var table = new DataTable(WriterOptions.TableInfo.Name);

			foreach (DbLayoutField field in Layout.Fields)
            {
				// Skipped fields get no column, so table column positions can differ from layout
				// field indexes.
				if (ShouldBeSkipped(field))
					continue;

				var systemGeneratedKeyField = field.IsSystemGenerated;

				DataColumn column;
				column = CreateDataColumn(field);

				// System-generated fields become auto-increment columns.
				column.AutoIncrement = systemGeneratedKeyField;
				table.Columns.Add(column);
			}
			return table;
		}

		protected override void OnClose()
        {
			CompleteWriting();
			base.OnClose();
		}

		private DataColumn CreateDataColumn(DbLayoutField field)
		{
			return new DataColumn(field.ColumnName, field.FieldDataType);
		}

		protected void AddToDataTable(List<RecordObject> recordList, DataTable dataTable)
        {
			// The table is reused for each batch, so its old rows are cleared first.
			dataTable.Rows.Clear();
			foreach (var record in recordList)
            {
				AddToDataTable(record, dataTable);
			}
		}

		protected void AddToDataTable(RecordObject record, DataTable dataTable)
        {
			var newRow = dataTable.NewRow();

			// Counts the skipped fields so that layout index i maps to table column i - skipped.
			// If field 1 is skipped, layout field 2 fills column 1.
			int skipped = 0;
			for (int i = 0; i < Layout.Fields.Count; i++)
            {
				var field = Layout.Fields[i] as DbLayoutField;

				if (ShouldBeSkipped(field))
                {
					skipped++;
					continue;
				}

				// A null record gives a row of DBNulls, and null field values become DBNull
				// because DataRow does not accept null.
				var value = record == null ? DBNull.Value : record[i];
				value ??= DBNull.Value;
				value = field.AdjustDecimalValue(value);
				newRow[i - skipped] = value;
			}
			dataTable.Rows.Add(newRow);
		}

	}

    /// <summary>
    /// Dummy class which is a place holder for all other writers which don't write anything.
    /// </summary>
    internal class DbWriterCommandNull : DbWriterCommandBase
    {
        public DbWriterCommandNull(CommandSetBase commandSet) : base(commandSet)
        {
        }

        /// <summary>
        /// Throws every record away on purpose.
        /// </summary>
        public override void Execute(RecordObject record)
        {
        }
    }

    /// <summary>
    /// Base class for all database commands which write in batches.
    /// </summary>
    internal abstract class DbWriterCommandBatch : DbWriterCommandBase
    {
        /// <summary>
        /// Many Execute calls add under the read lock because the bag is concurrent. The write lock
        /// is taken only to swap the bag out.
        /// </summary>
        private readonly ReaderWriterLockSlim _ReaderWriterLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Holds at most two pending batches, so producers block when the writer thread falls
        /// behind.
        /// </summary>
        private readonly System.Collections.Concurrent.BlockingCollection<RecordBag> ArraysToWrite = new System.Collections.Concurrent.BlockingCollection<RecordBag>(2);
        private RecordBag RecordsToBeWritten { get; set; } = new RecordBag();
        private bool _DbWriteDone;
        private CancellationToken CancelToken;

        protected DbWriterCommandBatch(CommandSetBase commandSet) : base(commandSet)
        {
        }

        public int BatchSize { get; set; }

        private RecordBag GetListToWrite()
        {
            // Swaps in a fresh bag and returns the full one, so the writer owns its batch alone.
            var listToWrite = RecordsToBeWritten;
            RecordsToBeWritten = new RecordBag();
            return listToWrite;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            CancelToken = Context.CancellationToken;

            // One consumer thread per command writes the queued batches in order.
            var thread = new Thread(WriteToDatabase);
            thread.Start();
        }

        private void WriteToDatabase()
        {
            try
            {
                foreach (var arrayToWrite in ArraysToWrite.GetConsumingEnumerable(CancelToken))
                {
                    // Stops on termination or cancellation. Batches still queued are not written.
                    if (IsTerminating) break;

                    if (Context.CancellationToken.IsCancellationRequested)
                        break;

                    WriteRecords(new RecordCollection(arrayToWrite));
                }
            }
            catch (OperationCanceledException)
            {
                // ignored - this can happen if the transformation is cancelled.
            }
            catch (Exception ex)
            {
                // Thread exceptions are passed on here, because nothing joins this thread to catch
                // them.
                this.RaiseUnhandledException(ex);
            }
            finally
            {
                // Always set, so OnCompleteWriting does not wait forever after a failure or
                // cancellation.
                _DbWriteDone = true;
            }
        }

        protected abstract void WriteRecords(RecordCollection recordsToBeWritten);

        private void CallWriteRecords(RecordBag recordsToWrite)
        {
            WriteRecords(new RecordCollection(recordsToWrite));
            TraceWriter.WriteActionTrace(TraceEvent.RecordBagCommandWriteBatch, Layout.Name, "{0} records written to destination.", recordsToWrite.Count);
        }

        public override void Execute(RecordObject record)
        {
            _ReaderWriterLock.EnterReadLock();
            try
            {
                RecordsToBeWritten.Add(record);
            }
            finally
            {
                _ReaderWriterLock.ExitReadLock();
            }

            // Checked after every record; it only hands off once the batch size is reached.
            ManageArrayWrite(false);
        }

        private void ManageArrayWrite(bool flush)
        {
            // The count is read without the lock, so this is a cheap early exit that is checked
            // again under the lock.
            if (RecordsToBeWritten.Count < BatchSize && !flush)
                return;

            if (RecordsToBeWritten.Count == 0)
                return;

            _ReaderWriterLock.EnterWriteLock();
            RecordBag recordsToInsert = null;
            try
            {
                // Checked again under the write lock, because another thread may have taken the
                // bag in the meantime.
                if (RecordsToBeWritten.Count >= BatchSize)
                    recordsToInsert = GetListToWrite();
            }
            finally
            {
                _ReaderWriterLock.ExitWriteLock();
            }

            // During termination a full batch is dropped instead of being queued.
            if (recordsToInsert == null || IsTerminating)
                return;

            // Stick this array in the blocking collection; it will block if
            // the collection is already full
            try
            {
                ArraysToWrite.Add(recordsToInsert, this.CancelToken);
            }
            catch (OperationCanceledException)
            {
                // ignored - this may happen if cancel is called.
            }
        }

        /// <summary>
        /// Signals that all data has been sent to the command. This could mean the last batch of data be processed here.
        /// </summary>
        protected override void OnCompleteWriting()
        {
            // CompleteAdding ends the consumer loop once the queue is empty.
            if (!ArraysToWrite.IsAddingCompleted) ArraysToWrite.CompleteAdding();

            // Polls every 100 ms until the writer thread has finished.
            while (!_DbWriteDone)
            {
                Thread.Sleep(100);
            }

            // The leftover partial batch is written on the calling thread under the write lock,
            // once the writer thread has finished.
            _ReaderWriterLock.EnterWriteLock();
            try
            {
                var recordsToWrite = this.GetListToWrite();
                if (recordsToWrite != null && recordsToWrite.Count > 0)
                    WriteRecords(new RecordCollection(recordsToWrite));

                if (RecordsToBeWritten.Count > 0)
                    CallWriteRecords(GetListToWrite());
            }
            finally
            {
                _ReaderWriterLock.ExitWriteLock();
            }

            base.OnCompleteWriting();
        }

        /// <summary>
        /// A concurrent bag, so parallel Execute calls can add to it while holding only the read
        /// lock.
        /// </summary>
        private class RecordBag : System.Collections.Concurrent.ConcurrentBag<RecordObject>
        {
        }
    }

    /// <summary>
    /// Copies the bag into a list, giving writers a stable snapshot of the batch.
    /// </summary>
    internal class RecordCollection : List<RecordObject>
    {
        public RecordCollection(IEnumerable<RecordObject> list) : base(list)
        {
        }
    }
}
