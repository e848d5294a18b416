/*
 * Bulk-insert command for SAP HANA. Its only override is CreateTableWriter, which gives the
 * inherited write path a TableWriterSapHana built from the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DBWriterCommandBulkInsertSapHana : DbWriterCommandBulkLoadWithTableWriter
    {
        public DBWriterCommandBulkInsertSapHana(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterSapHana(context);
        }
    }
}
