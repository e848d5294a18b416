using Salesforce.BulkApi;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes to Salesforce over the REST API: the Bulk API when bulk insert is chosen, otherwise
    /// the batch API; each operation the strategy needs gets its own job.
    /// </summary>
    internal class CommandSetSalesforceRestV1 : CommandSetBase
    {
        public CommandSetSalesforceRestV1(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout)
            : base(writer, writeStrategy, layout)
        {
        }

        private DbWriterCommandBase Create(bool isNeeded, SfJobOperation operation, DatabaseAction action)
        {
            if (!isNeeded)
                return new DbWriterCommandNull(this);

            return Options.UseBulkInsert
                ? new DbWriterCommandBulkLoadSalesforceRestV1(this, operation)
                : new DbWriterCommandBatchSalesforce(this, action, (context, dbAction) => new TableWriterSalesforceRestV1Batch(context, dbAction));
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
