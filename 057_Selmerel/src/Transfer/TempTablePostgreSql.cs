namespace Selmerel.Transfer
{
    /// <summary>
    /// Temporary table for PostgreSQL that is loaded through the PostgreSQL table writer.
    /// </summary>
    internal class TempTablePostgreSql : TempTableWithTableWriter
    {
        public TempTablePostgreSql(TableWriterContext context) : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterPostgreSql(context);
        }
    }
}
