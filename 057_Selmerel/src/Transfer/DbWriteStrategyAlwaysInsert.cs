/*
 * Writes every record as a plain insert, with no lookup, update or delete.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class DbWriteStrategyAlwaysInsert : DbWriteStrategyBase
	{
		public DbWriteStrategyAlwaysInsert(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context) : base(writer, layout, context)
		{
			base.NeedsDelete = false;
			base.NeedsSelect = false;
			base.NeedsUpdate = false;
		}

		protected override void WriteRecord(RecordObject record)
		{
			// Skipped records, and records with errors when the options exclude them, are reported
			// complete without touching the database.
			if (record.Skipped || (record.HasErrors && Options.DoNotProcessRecordsWithErrors))
			{
				RaiseWriteCompleted(record);
				return;
			}

			CommandSet.InsertRecord(record);
		}
	}
}
