using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DynamicsCrm.Ado.Net;
using System.Data;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Bulk inserts into the CRM only the fields the writer can create, as inserts, not updates.
	/// </summary>
	internal class DBWriterCommandBulkInsertDynamicsCrm : DBWriterCommandBulkLoadDynamicsCrm
	{
		public DBWriterCommandBulkInsertDynamicsCrm(CommandSetBase commandSet) : base(commandSet)
		{
			// The batch size comes from the bulk insert option and must be set before the first
			// Execute call.
			BatchSize = commandSet.Options.BulkInsertBatchSize;
		}

		protected override DatabaseAction DatabaseAction => DatabaseAction.Inserted;

		protected override bool IsElementWriteable(DbWriterBase writer, int index)
		{
			return writer.IsCreatable(index);
		}

		protected override DynBulkLoader CreateLoader(IDbConnection connection)
		{
			return new DynBulkLoader(
				connection as DynConnection,
				Layout.TableName,
				ElementIndexes,
				GetLookupEntityNames(),
				false);
		}
	}
}
