namespace Selmerel.Transfer
{
    /// <summary>
    /// Bulk inserts into Access (and OleDb sources handled like it) from a delimited file that the
    /// Access text driver reads in one INSERT.
    /// </summary>
    internal class DBWriterCommandBulkInsertAccess : DbWriterCommandBulkLoadWithTableWriter
    {
        public DBWriterCommandBulkInsertAccess(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterMsAccess(context);
        }
    }
}
