/*
 * Bulk-loads records into Dynamics CRM through the shared table-writer bulk path, using a
 * CRM-specific table writer. The database action is fixed at construction, so one class serves
 * whichever action the caller passes.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DynamicsCrm.Ado.Net;

namespace Selmerel.Transfer
{
	internal class DbWriterCommandBulkLoadDynamicsCrm2 : DbWriterCommandBulkLoadWithTableWriter
	{
		public DbWriterCommandBulkLoadDynamicsCrm2(CommandSetBase commandSet, DatabaseAction dbAction) : base(commandSet)
		{
			DatabaseAction = dbAction;
		}

		protected override DatabaseAction DatabaseAction { get; }

		protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
		{
			return new TableWriterMsDynCrm(context);
		}
	}
}
