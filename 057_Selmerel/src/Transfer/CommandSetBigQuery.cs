namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes to BigQuery through load jobs; each operation the strategy needs gets its own
    /// command with its database action.
    /// </summary>
    internal class CommandSetBigQuery : CommandSetBase
    {
        public CommandSetBigQuery(DbWriterBase writer, DbWriteStrategyBase writeStrategy) : base(writer, writeStrategy)
        {
        }

        private DbWriterCommandBase Create(bool isNeeded, DatabaseAction action)
        {
            return isNeeded
                ? new DbWriterCommandBulkInsertBigQuery(this, action)
                : new DbWriterCommandNull(this);
        }

        protected override DbWriterCommandBase CreateInsertCommand() => Create(WriteStrategy.NeedsInsert, DatabaseAction.Inserted);

        protected override DbWriterCommandBase CreateUpdateCommand() => Create(WriteStrategy.NeedsUpdate, DatabaseAction.Updated);

        protected override DbWriterCommandBase CreateDeleteCommand() => Create(WriteStrategy.NeedsDelete, DatabaseAction.Deleted);

        protected override DbWriterCommandBase CreateUpsertCommand() => Create(WriteStrategy.NeedsUpsert, DatabaseAction.Upsert);
    }
}
