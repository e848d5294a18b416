/*
 * Buffers trace items in a bounded queue and writes them in batches on each SelmerelTimer tick,
 * with 500 passed to the timer. Write only enqueues and blocks while 1000 items are already
 * waiting. Each tick drains the queue into a shared DataTable whose columns mirror the properties
 * of TraceItemRt. The table is bulk-inserted in a transaction whenever it reaches 1000 rows and
 * once more for any remainder, then cleared after every write attempt.
 */
using System.Collections.Concurrent;
using System.Data;

namespace Selmerel.Core
{
	/// <summary>
	/// Just like <see cref="RtTraceWriter"/> but does a bulk insert, in a transaction.
	/// </summary>
	public class RtTraceWriterBulkInsert : SelmerelTimer, IRtTraceWriter
	{
		private const int LowerLimit = 0;
		private const int UpperLimit = 1000;
		private DataTable _DataTable;
		/// <summary>
		/// With a bounded capacity, Add blocks while the queue is full until a tick takes items
		/// out.
		/// </summary>
		private readonly BlockingCollection<TraceItemRt> _ItemsToWrite = new BlockingCollection<TraceItemRt>(UpperLimit);

		public RtTraceWriterBulkInsert(IServerComponentHost host): base(500)
		{
			Host = host;
			// The handler is attached and the columns are built before Start, so the first tick
			// already finds a ready table.
			base.Elapsed += TimerElapsed;

			_DataTable = new DataTable();
			BuildDataTable();
			Start();
		}


		private DatabaseInfo DbInfo => this.Host.DbInfo;
		private IDbProvider Provider => this.DbInfo.GetProvider();
		private IServerComponentHost Host { get; }


		public void Write(TraceItemRt item)
		{
			_ItemsToWrite.Add(item);
		}


		private void BuildDataTable()
		{
			if (_DataTable == null)
			{
				_DataTable = new DataTable();
			}

			TraceItemRt.GetPropertiesInfo()
				.ForEach(x => _DataTable.Columns.Add(x.Name, x.PropertyType));
		}

		private void TimerElapsed(object sender, EventArgs e)
		{
			if (_DataTable == null)
			{
				return;
			}

			while (_ItemsToWrite.TryTake(out TraceItemRt item))
			{
				AddRow(item);

				// If 2500 items are queued and no more arrive, this writes at 1000 and 2000 rows,
				// and the check after the loop writes the last 500.
				if (_DataTable.Rows.Count >= UpperLimit)
				{
					WriteToDb();
				}
			}

			if (_DataTable.Rows.Count > 0)
			{
				WriteToDb();
			}
		}


		private void AddRow(TraceItemRt item)
		{
			var properties = TraceItemRt.GetPropertiesInfo();

			// Values are placed by index in the same property order that BuildDataTable used for
			// the columns.
			object[] values = new object[properties.Length];

			for (int idx = 0; idx < properties.Length; idx++)
			{
				if (properties[idx] != null)
				{
					values[idx] = properties[idx].GetValue(item);
				}
			}

			_DataTable.Rows.Add(values);
		}

		private void WriteToDb()
		{
			try
			{
				using (var conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.None))
				{
					using (var transaction = Provider.BeginTransaction(conn, "RtTraceWriterTransaction"))
					{
						var options = new BulkInsertOptions()
						{
							TableName = "ApiPublishingTrace",
							DataTable = _DataTable,
							DbInfo = DbInfo,
							Reader = new DataTableReader(_DataTable)
						};

						Provider.ExecuteBulkCommandInsert(conn, transaction, options);

						transaction.Commit();
					}
				}
			}
			catch (Exception ex)
			{
				if (Host != null)
				{
					Host.RaiseErrorEvent(new ErrorInfo(ex), null);
				}

				// The error is reported to the host and then rethrown out of the timer handler.
				throw;
			}
			finally
			{
				// Rows are cleared even after a failure, so a failed batch is dropped rather than
				// retried on the next tick.
				_DataTable.Rows.Clear();
			} 
		}
	}
}
