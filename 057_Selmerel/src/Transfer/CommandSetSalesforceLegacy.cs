namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes to Salesforce through the legacy batch API; each operation the strategy needs gets
    /// its own command.
    /// </summary>
    internal class CommandSetSalesforceLegacy : CommandSetBase
    {
        public CommandSetSalesforceLegacy(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout)
            : base(writer, writeStrategy, layout)
        {
        }

        private DbWriterCommandBase Create(bool isNeeded, DatabaseAction action)
        {
            if (!isNeeded)
                return new DbWriterCommandNull(this);

            return new DbWriterCommandBatchSalesforce(this, action, (context, dbAction) => new TableWriterSalesforceBatchLegacy(context, dbAction));
        }

        protected override DbWriterCommandBase CreateInsertCommand() => Create(WriteStrategy.NeedsInsert, DatabaseAction.Inserted);

        protected override DbWriterCommandBase CreateUpdateCommand() => Create(WriteStrategy.NeedsUpdate, DatabaseAction.Updated);

        protected override DbWriterCommandBase CreateDeleteCommand() => Create(WriteStrategy.NeedsDelete, DatabaseAction.Deleted);

        protected override DbWriterCommandBase CreateUpsertCommand() => Create(WriteStrategy.NeedsUpsert, DatabaseAction.Upsert);
    }
}
