/*
 * Temp table whose rows are always written through a TableWriterSqlAnywhere built from the given
 * context.
 */
namespace Selmerel.Transfer
{
    class TempTableSqlAnywhere : TempTableWithTableWriter
    {
        public TempTableSqlAnywhere(TableWriterContext context)
            : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterSqlAnywhere(context);
        }
    }
}
