using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes to Salesforce in batches through the batch (non-bulk) API writer that the command set
    /// supplies, for one database action.
    /// </summary>
    internal class DbWriterCommandBatchSalesforce : DbWriterCommandBulkLoadWithTableWriter
    {
        private readonly Func<TableWriterContext, DatabaseAction, ITableWriterWithBulkDataContainer> WriterFactory;

        public DbWriterCommandBatchSalesforce(CommandSetBase commandSet, DatabaseAction action,
            Func<TableWriterContext, DatabaseAction, ITableWriterWithBulkDataContainer> writerFactory) : base(commandSet)
        {
            DatabaseAction = action;
            WriterFactory = writerFactory;
        }

        protected override DatabaseAction DatabaseAction { get; }

        protected override TableWriterContext CreateTableWriterContext()
        {
            var context = base.CreateTableWriterContext();
            // A delete sends only the key fields; the keys are always sent so updates can match.
            context.KeysOnly = DatabaseAction == DatabaseAction.Deleted;
            context.WriteKeysForUpdate = true;
            return context;
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return WriterFactory(context, DatabaseAction);
        }
    }
}
