/*
 * Stages every record in a temporary table while writing, then applies all of them to the target
 * table in one set-based step when writing completes. The temp table is created once during
 * initialization from a copy of the layout, and each Execute appends a record and counts it. At
 * completion, adding is closed and, if any record was written, the SQL from GetSql runs: either
 * one MERGE or separate UPDATE and INSERT statements. Subclasses choose the temp table name,
 * whether only keys are staged and which statements run.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace Selmerel.Transfer
{
	internal abstract class DbWriterCommandWithTempTable : DbWriterCommandBase
	{
		protected readonly object _Locker = new object();
		protected bool _KeysOnly;
		protected string _TempTableName;
		/// <summary>
		/// Incremented atomically in Execute; if it is still zero at completion, no DML is run.
		/// </summary>
		private int RecordsWritten;

		protected DbWriterCommandWithTempTable(CommandSetBase commandSet) : base(commandSet)
		{
			DoRaiseWriteCompleted = true;
			_TempTableName = "CMDTEMP";
		}

		protected TempTable TempTable { get; private set; }

		public override void Execute(RecordObject record)
		{
			try
			{
				Interlocked.Increment(ref RecordsWritten);
				TempTable.AddRecord(record);
				RecordAdded(record);
			}
			finally
			{
				// This sits in finally, so the record is reported complete even when adding it to
				// the temp table throws.
				if (DoRaiseWriteCompleted)
				{
					RaiseWriteCompleted(record);
				}
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			InitializeTempTable();
		}

		protected virtual void RecordAdded(RecordObject record) { }

		private void InitializeTempTable()
		{
			// The table is checked again inside the lock so only one caller creates it; this first
			// check returns before a connection is acquired when the table already exists.
			if (TempTable != null)
			{
				return;
			}
			var connection = AcquireConnection();
			try
			{
				lock (_Locker)
				{
					if (TempTable != null)
					{
						return;
					}
					var layout = ProcessTempTableLayout();
					var keyFields = layout.Fields.Cast<DbLayoutField>().Where(item => Layout.WriterOptions.KeyFields.Contains(item.Name)).ToList();
					var context = BuildContext(connection, layout, keyFields);
					var tempTable = Transfer.TempTable.Create(context);
					tempTable.UnhandledException += TempTable_UnhandledException;
					tempTable.Context = Context;
					tempTable.KeysOnly = _KeysOnly;
					tempTable.Initialize();
					TempTable = tempTable;
				}
			}
			finally
			{
				ReleaseConnection(connection);
			}
		}

		protected virtual DbLayout ProcessTempTableLayout()
		{
			// Deep copy through XML serialization, so the change below does not touch the writer's
			// own layout; MappedFields is assigned from the original after cloning.
			var layout = XmlConverter.CloneWithXmlSerialization<DbLayout>(Layout, false);
			layout.MappedFields = Layout.MappedFields;

			// Only the first system-generated field is found and cleared, so the temp table stores
			// its incoming value as a plain column.
			var systemGeneratedField = layout.Fields.Cast<DbLayoutField>().FirstOrDefault(item => item.IsSystemGenerated);
			if (systemGeneratedField != null)
				systemGeneratedField.IsSystemGenerated = false;

			return layout;
		}

		private TableWriterContext BuildContext(IDbConnection connection, DbLayout layout, List<DbLayoutField> keyFields)
		{
			// Write type mapping: ArrayInsert gives Array, SQLLoader gives SQLLoader, and any
			// other insert option gives Single.
			var context = new TableWriterContext()
			{
				ActionName = layout.Name,
				TableName = _TempTableName,
				KeyFieldNames = keyFields.Select(item => item.Name).ToArray(),
				DbLayout = layout,
				FlowContext = Context,
				ConnectionProvider = new ConnectionProvider(CommandSet.Transaction, connection),
				DbInfo = CommandSet.WriteStrategy.Writer.Options.DbInfo,
				WriteType = WriterOptions.InsertOptions == InsertOptions.ArrayInsert
					? TableWriteType.Array
					: WriterOptions.InsertOptions == InsertOptions.SQLLoader
						? TableWriteType.SQLLoader
						: TableWriteType.Single,
				BatchSize = WriterOptions.BulkInsertBatchSize,
			};
			return context;
		}

		private void TempTable_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e);
		}

		protected override void OnCompleteWriting()
		{
			if (TempTable != null)
			{
				PerformOperation();
			}
			base.OnCompleteWriting();
		}

		protected override void OnTerminate()
		{
			TempTable?.Terminate();
			base.OnTerminate();
		}

		protected void PerformOperation()
		{
			IDbConnection connection = null;
			try
			{
				lock (_Locker)
				{
					// Adding is closed before any statement runs against the temp table.
					TempTable.CompleteAdding();
					connection = AcquireConnection();
					if (RecordsWritten != 0)
					{
						PerformOperation(connection);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one in the DML, is rethrown as a TransferException that
				// carries the writer name.
				throw new TransferException(ex.Message, ex, CommandSet.WriteStrategy.Writer.Name);
			}
			finally
			{
				// The temp table is closed and the connection released whether or not the
				// operation succeeded; connection stays null if the failure came before it was
				// acquired.
				TempTable.Close();
				if (connection != null)
				{
					ReleaseConnection(connection);
				}
			}
		}

		protected virtual void PerformOperation(IDbConnection connection)
		{
			foreach (var sql in GetSql())
			{
				RunDml(sql, connection);
			}
		}

		private void RunDml(string statement, IDbConnection connection)
		{
			var cmd = new SqlCommandWithDescription
			{
				CommandText = statement,
				Description = string.Format(Localizable.Strings.ApplyingBulkChangesToTableP0, WriterOptions.TableInfo),
			};
			cmd.Run(Layout.DbInfo, TraceWriter, connection, CommandSet.Transaction);
		}

		protected abstract string[] GetSql();

		protected string[] GetSql(bool updateOnly, bool insertOnly = false)
		{
			var helper = new Dataflow.SyncEltHelper(CommandSet.Layout, DbInfo, TableInfo, TempTable.FullTableName, CommandSet.Options.KeyFields.ToArray())
			{
				PreserveSystemGeneratedKeys = WriterOptions.PreserveSystemGeneratedIds
			};
			return GetSql(helper, updateOnly, insertOnly);
		}

		protected string[] GetSql(Dataflow.SyncEltHelper helper, bool updateOnly, bool insertOnly)
		{
			// The two contexts supply the writable field index sets for insert and update, and
			// each SQL builder filters fields by them.
			var insertContext = CreateTableWriterContext();
			insertContext.DbAction = DatabaseAction.Inserted;
			var updateContext = CreateTableWriterContext();
			updateContext.DbAction = DatabaseAction.Updated;
			// With MERGE support, one statement is returned and insertOnly has no effect:
			// updateOnly chooses a merge for update, otherwise an upsert merge is built.
			if (Provider.SupportsMergeStatement)
			{
				return new string[]
				{
					BuildMerge(),
				};
			}
			var upd = BuildUpdate();
			if (updateOnly)
			{
				return new string[]
				{
					upd,
				};
			}
			var ins = BuildInsert();
			if (insertOnly)
			{
				return new string[]
				{
					ins
				};
			}

			// The update runs before the insert. For example, updateOnly false and insertOnly
			// false give [UPDATE, INSERT], while updateOnly true gives [UPDATE] alone.
			return new string[]
			{
				upd,
				ins,
			};

			string BuildMerge()
			{
				var merge = updateOnly
					? helper.BuildMergeForUpdate(item => updateContext.WriteableFieldIndexes.ContainsKey(item.Index))
					: helper.BuildMergeForUpsert(item => insertContext.WriteableFieldIndexes.ContainsKey(item.Index), item => updateContext.WriteableFieldIndexes.ContainsKey(item.Index));
				return DbInfo.CreateSqlCodeGenerator(merge).GenerateSql();
			}

			string BuildInsert()
			{
				return DbInfo.CreateSqlCodeGenerator(helper.BuildSyncInsert(item => insertContext.WriteableFieldIndexes.ContainsKey(item.Index), true)).GenerateSql();
			}

			string BuildUpdate()
			{
				return DbInfo.CreateSqlCodeGenerator(helper.BuildSyncUpdate(item => updateContext.WriteableFieldIndexes.ContainsKey(item.Index), null, item => false)).GenerateSql();
			}
		}
	}
}
