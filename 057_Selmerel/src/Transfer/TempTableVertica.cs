/*
 * Temp table whose rows are always written through a TableWriterVertica built from the given
 * context.
 */
namespace Selmerel.Transfer
{
    internal class TempTableVertica : TempTableWithTableWriter
    {
        public TempTableVertica(TableWriterContext context)
            : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterVertica(context);
        }
    }
}
