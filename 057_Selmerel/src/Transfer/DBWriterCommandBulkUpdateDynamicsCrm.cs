using Selmerel.Core;
using DynamicsCrm.Ado.Net;
using System.Data;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Bulk updates the CRM with only the fields the writer can update.
	/// </summary>
	internal class DBWriterCommandBulkUpdateDynamicsCrm : DBWriterCommandBulkLoadDynamicsCrm
	{
		public DBWriterCommandBulkUpdateDynamicsCrm(CommandSetBase commandSet) : base(commandSet)
		{
			BatchSize = commandSet.Options.BulkInsertBatchSize;
		}

		protected override DatabaseAction DatabaseAction => DatabaseAction.Updated;

		protected override bool IsElementWriteable(DbWriterBase writer, int index)
		{
			return writer.IsUpdateable(index);
		}

		protected override DynBulkLoader CreateLoader(IDbConnection connection)
		{
			return new DynBulkLoader(
				connection as DynConnection,
				Layout.TableName,
				ElementIndexes,
				GetLookupEntityNames(),
				true);
		}
	}
}
