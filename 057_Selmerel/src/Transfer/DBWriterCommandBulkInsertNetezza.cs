/*
 * Bulk-insert command for Netezza. Its only override is CreateTableWriter, which gives the
 * inherited write path a TableWriterNetezza built from the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DBWriterCommandBulkInsertNetezza : DbWriterCommandBulkLoadWithTableWriter
    {
        public DBWriterCommandBulkInsertNetezza(CommandSetBase commandSet) : base(commandSet)
        {
            
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterNetezza(context);
        }
    }
}
