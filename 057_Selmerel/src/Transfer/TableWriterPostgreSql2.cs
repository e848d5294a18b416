namespace Selmerel.Transfer
{
    /// <summary>
    /// Loads each batch into PostgreSQL from an in-memory table through the provider's bulk insert,
    /// which streams the rows with COPY ... FROM STDIN, so no file is written.
    /// </summary>
    internal class TableWriterPostgreSql2 : TableWriterWithSqlBulkCopyDataTable
    {
        public TableWriterPostgreSql2(TableWriterContext context) : base(context)
        {
        }
    }
}
