/*
 * Buffers trace items in memory and writes them to the JobTrace table in batches with a bulk
 * insert, driven by a timer. Write only queues an item, and it waits when 50000 items are already
 * waiting. On each timer tick, TimerElapsed drains the queue into a DataTable and flushes it
 * through WriteAndClearDataTable. The first flush reads the table schema to choose which columns
 * to send. A failing batch gets three attempts and is then dropped. Its error is logged unless it
 * repeats the error logged last.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;

namespace Selmerel.Core
{
	public class JobTraceWriterBulkSql : SelmerelTimer, IJobTraceWriter
	{
		public int BufferSize { get; set; } = 1000;
		private readonly DataTable DataTable;
		private readonly IServerComponentHost Host;
		/// <summary>
		/// Bounded to 50000 items; when full, Write waits until the timer drains the queue or the
		/// master token is cancelled.
		/// </summary>
		private readonly BlockingCollection<TraceItem> ItemsToWrite = new BlockingCollection<TraceItem>(50000);
		private BulkInsertConfigTableColumn[] ConfigColumns;
		private TableInfo TableInfo;
		private Table TraceTable;
		/// <summary>
		/// Set to false only after Setup succeeds, so if Setup throws, the schema lookup is tried
		/// again on the next flush.
		/// </summary>
		private bool firstTime = true;
		/// <summary>
		/// Key of the most recently logged write error; a successful write clears it, so the same
		/// error is logged again if it comes back later.
		/// </summary>
		private string _lastLoggedErrorKey;

		public JobTraceWriterBulkSql(IServerComponentHost host) : base(500)
		{
			Host = host;
			Elapsed += TimerElapsed;
			DataTable = BuildDataTable();
			Start();
		}
		
		private DatabaseInfo DbInfo => Host.DbInfo;
		private IDbProvider Provider => DbInfo.GetProvider();

		public void Write(TraceItem item)
		{
			// Throws OperationCanceledException if the master token is cancelled while waiting for
			// room in the queue.
			ItemsToWrite.Add(item, JaldaLinContext.MasterCancellationToken.Token);
		}
		/// <summary>
		/// This column order fixes the positions that AddRow fills, and Setup matches these names
		/// against the database table.
		/// </summary>
		private DataTable BuildDataTable()
		{
			var table = new DataTable("Table")
			{
				Columns =
				{
					{"JobId", typeof (long)},
					{"ParentJobId", typeof (long)},
					{"ActionName", typeof(string)},
					{"Message", typeof(string)},
					{"ErrorInfo", typeof(string)},
					{"TraceEvent", typeof(string)},
					{"Level", typeof(long)},
					{"Severity", typeof(long)},
					{"Document", typeof(string)},
					{"SqlStatement", typeof(string)},
					{"AdditionalInfoType", typeof(string)},
					{"ServerName", typeof(string)},
					{"RecordText", typeof(string)},
					{"SessionId", typeof(long)},
					{"TraceSessionId", typeof(long)},
					{"SubProcessId", typeof(long)},
					{"RestRequestBody", typeof(string)},
					{ "RequestId", typeof(string) }

				}
			};
			return table;
		}
		private void TimerElapsed(object sender, EventArgs e)
		{
			// Drains what is queued and flushes at most 1000 rows at a time; for example, 2500
			// queued items give writes of 1000, 1000 and 500 rows.
			while (ItemsToWrite.TryTake(out var item))
			{
				AddRow(item);
				if(DataTable.Rows.Count >= 1000)
				{
					WriteAndClearDataTable();
				}
			}
			if (DataTable.Rows.Count > 0)
			{
				WriteAndClearDataTable();
			}
		}
		private void Setup()
		{
			// Uses the configured schema if set, otherwise the provider's default, otherwise the
			// localized dbo name.
			string schema = !string.IsNullOrWhiteSpace(DbInfo.Schema)
				? DbInfo.Schema
				: Provider.GetDefaultSchema(DbInfo) ?? Localizable.Strings.dbo;

			TableInfo = new TableInfo("JobTrace", schema);

			TraceTable = Provider.GetTableSchema(TableInfo, DbInfo);
			// Only database columns that also exist in the DataTable are mapped, so a column
			// missing on either side is left out of the bulk insert.
			ConfigColumns = TraceTable.Columns.Where(column => DataTable.Columns.Contains(column.Name))
				.Select(item => item.CreateConfigColumn(Provider)).ToArray();
		}
		private void WriteAndClearDataTable()
		{
			// Any exception, including one from Setup, is raised as an event instead of
			// propagating to the timer.
			try
			{
				if (firstTime)
				{
					Setup();
					firstTime = false;
				}

				string schema = !string.IsNullOrWhiteSpace(DbInfo.Schema)
					? DbInfo.Schema
					: Provider.GetDefaultSchema(DbInfo) ?? Localizable.Strings.dbo;
				var options = new BulkInsertOptions
				{
					TableName = $"{schema}.JobTrace",
					DbInfo = DbInfo,
					itemCount = DataTable.Rows.Count,
					ConfigColumns = new BulkInsertConfigTableColumnCollection(ConfigColumns)
				};
				WriteWithRetries(options);
			}
			catch (Exception ex)
			{
				JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(ex));	
			}
		}

		private void WriteWithRetries(BulkInsertOptions options)
		{
			Exception lastException = null;

			// Three attempts, with a 200 ms pause after each failure, including the last one.
			for (int attempt = 0; attempt < 3; attempt++)
			{
				try
				{
					using(var con = Provider.CreateAndOpenConnection(DbInfo, Host, HostConnectionUsage.WriteWait))
					{
						// Each attempt gets a new reader over the same rows, so it reads them from
						// the start.
						options.Reader = new DataTableReader(DataTable);
						Provider.ExecuteBulkCommandInsert(con, null, options);
					}
					// Rows are cleared after a success, or after all three attempts fail, so a
					// failed batch is dropped and not carried into the next flush.
					DataTable.Rows.Clear();
					_lastLoggedErrorKey = null;
					return;
				}
				catch (Exception ex)
				{
					lastException = ex;
					System.Threading.Tasks.Task.Delay(200).Wait();
				}
			}

			DataTable.Rows.Clear();

			if (lastException != null)
			{
				LogErrorOncePerType(lastException);
			}
		}

		private void LogErrorOncePerType(Exception exception)
		{
			// The key combines the exception type and message, so the same failure on consecutive
			// batches is logged once.
			string errorKey = BuildErrorKey(exception);

			// Only the latest key is kept, so errors A, B, A are each logged.
			if (_lastLoggedErrorKey == errorKey)
			{
				return;
			}

			_lastLoggedErrorKey = errorKey;

			string message = Localizable.Messages.ServerWasUnableToWriteTraceItemsToDatabase.Text;
			var errorInfo = new ErrorInfo(exception);
			// The localized prefix goes in front of the exception's own message.
			errorInfo.Message = message + errorInfo.Message;
			Host.EventLogWriter.Write(errorInfo);
		}

		private static string BuildErrorKey(Exception exception)
		{
			return exception.GetType().FullName + ":" + exception.Message;
		}
		private string GetServerName()
		{
			// Outside cloud deployments the machine name with port is used; in the cloud, the
			// host's name is used.
			if (JaldaLinContext.IsCloudDeployment == false)
				return ServerNameResolver.MachineNameWithPort;
			
			return Host.Name;
		}
		private void AddRow(TraceItem item)
		{
			// Positions follow the DataTable column order; nulls are replaced with DBNull.Value
			// before the row is added.
			var values = new object[DataTable.Columns.Count];
			values[0] = item.JobId;
			values[1] = item.ParentJobId;
			values[2] = CheckLengthAndTruncate(item.ActionName);
			values[3] = item.Message;
			values[4] = item.ErrorInfo != null ? item.ErrorInfo.GetXml() : null;
			values[5] = CheckLengthAndTruncate(item.TraceEvent == TraceEvent.None
				? null
				: item.TraceEvent.ToString());
			values[6] = (int)item.Level;
			values[7] = (int)item.Severity;
			values[8] = CheckLengthAndTruncate(item.Document);
			values[9] = item.SqlStatement;
			values[10] = item.AdditionalInfoType.ToString();
			// The server name comes from this process through GetServerName, not from the item.
			values[11] = CheckLengthAndTruncate(GetServerName());
			values[12] = item.RecordText;
			values[13] = item.SessionId;
			values[14] = item.TraceSessionId;
			values[15] = item.SubProcessId;
			values[16] = item.RestRequestBody;
			values[17] = item.RequestId;


			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] == null)
					values[i] = DBNull.Value;
			}

			DataTable.Rows.Add(values);
		}
		/// <summary>
		/// Strings longer than 512 characters are cut to their first 512; null and shorter strings
		/// are returned unchanged.
		/// </summary>
		private string CheckLengthAndTruncate(string item)
		{
			if (item == null)
			{
				return item;
			}
			
			if (item.Length <= 512)
			{
				return item;
			}
			
			return item.Substring(0, 512);
		}

		/// <summary>
		/// CompleteAdding makes later Write calls throw; only rows already in the DataTable are
		/// flushed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				ItemsToWrite.CompleteAdding();
				WriteAndClearDataTable();
			}
		}
	}
}
