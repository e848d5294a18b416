/*
 * Temp table whose rows are always written through a TableWriterSapHana built from the given
 * context.
 */
namespace Selmerel.Transfer
{
    internal class TempTableSapHana : TempTableWithTableWriter
    {
        public TempTableSapHana(TableWriterContext context) 
            : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterSapHana(context);
        }
    }
}
