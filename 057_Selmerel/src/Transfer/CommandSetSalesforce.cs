using Salesforce.BulkApi;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes to Salesforce through the Bulk API when bulk insert is chosen, otherwise through the
    /// batch API; each operation the strategy needs gets its own job.
    /// </summary>
    internal class CommandSetSalesforce : CommandSetBase
    {
        public CommandSetSalesforce(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout)
            : base(writer, writeStrategy, layout)
        {
        }

        private DbWriterCommandBase Create(bool isNeeded, SfJobOperation operation, DatabaseAction action)
        {
            if (!isNeeded)
                return new DbWriterCommandNull(this);

            return Options.UseBulkInsert
                ? new DbWriterCommandBulkLoadSalesforce(this, operation)
                : new DbWriterCommandBatchSalesforce(this, action, (context, dbAction) => new TableWriterSalesforceBatch(context, dbAction));
        }

        protected override DbWriterCommandBase CreateInsertCommand() =>
            Create(WriteStrategy.NeedsInsert, SfJobOperation.Insert, DatabaseAction.Inserted);

        protected override DbWriterCommandBase CreateUpdateCommand() =>
            Create(WriteStrategy.NeedsUpdate, SfJobOperation.Update, DatabaseAction.Updated);

        protected override DbWriterCommandBase CreateDeleteCommand() =>
            Create(WriteStrategy.NeedsDelete, SfJobOperation.Delete, DatabaseAction.Deleted);

        protected override DbWriterCommandBase CreateUpsertCommand() =>
            Create(WriteStrategy.NeedsUpsert, SfJobOperation.Upsert, DatabaseAction.Upsert);
    }
}
