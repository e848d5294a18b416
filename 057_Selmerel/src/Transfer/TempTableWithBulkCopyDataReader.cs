/*
 * Temp table that hands all rows to a TableWriterWithSqlBulkCopyDataReader, whatever write type
 * the context requests.
 */
namespace Selmerel.Transfer
{
    internal class TempTableWithBulkCopyDataReader : TempTableWithTableWriter
    {
        public TempTableWithBulkCopyDataReader(TableWriterContext context)
            : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterWithSqlBulkCopyDataReader(context);
        }
    }
}
