/*
 * Polling processor for the table CDC event. On each poll it reads unprocessed rows from the CDC
 * table, raises one event per row, then marks the key range it saw as processed. One connection is
 * opened in OnInitialize, shared with the reader, and closed in OnClose.
 */
using System;
using System.Data;

using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbTableCdcEventProcessor : PollingEventProcessorBase
	{
		private readonly DataflowItemDataEventDbTableCdc cdc;
		private readonly IDbProvider Provider;
		private IDbConnection Connection;

		private DbTableCdcReader Reader;


		public DbTableCdcEventProcessor(DataflowItemDataEventDbTableCdc cdc)
			: base(cdc, cdc.PollingIntervalInSeconds)
		{
			this.cdc = cdc;
			Provider = cdc.DbInfo.GetProvider();
		}


		protected override void OnInitialize()
		{
			// The connection is opened before the reader is built, because the reader takes it in
			// its constructor.
			Connection = cdc.DbInfo.CreateAndOpenConnection(Context.ProcessId);
			base.OnInitialize();

			Reader = new DbTableCdcReader(cdc.Layout as DbLayout, Connection);
		}

		/// <summary>
		/// The reader is closed in finally even if an event handler throws. In that case no update
		/// runs, so the rows stay 'N' and are read again on the next poll.
		/// </summary>
		protected override void Poll(DateTime signalTime)
		{
			var recordsFound = false;

			try
			{
				Reader.Initialize();

				foreach (var record in Reader)
				{
					recordsFound = true;
					RaiseEventOccurred(record);
				}
			}
			finally
			{
				Reader?.Close();
			}

			if (recordsFound)
			{
				// Marks every row whose key lies between the lowest and highest keys read.
				// Example: keys 7, 8 and 12 give BETWEEN 7 and 12.
				ExecuteUpdate(Reader.MinKeyValueLastRun, Reader.MaxKeyValueLastRun);
			}
		}

		private void ExecuteUpdate(long minKeyValue, long maxKeyValue)
		{
			string query =
				$"UPDATE {Provider.BuildTableName(cdc.CdcTableInfo)} SET {GetAuditFields()}  WHERE {DataflowItemDataEventDbTableCdc.STR_CdcKeyField__} BETWEEN {minKeyValue} and {maxKeyValue}\n";

			Provider.ExecuteNonQuery(query, Connection);
		}

		/// <summary>
		/// Stamps the processed date with the provider's CurrentDateFunction and sets the flag to
		/// 'Y'.
		/// </summary>
		private string GetAuditFields()
		{
			var fields =
				$"{DataflowItemDataEventDbTableCdc.STR_ProcessedDt__} = {Provider.CurrentDateFunction}, {DataflowItemDataEventDbTableCdc.STR_CdcProcessed__} = 'Y'";

			return fields;
		}

		protected override void OnClose()
		{
			base.OnClose();

			Connection?.Close();
		}
	}
}
