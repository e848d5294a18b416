/*
 * Bulk-insert command for MariaDB. Its only override is CreateTableWriter, which gives the
 * inherited write path a TableWriterMariaDb built from the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DBWriterCommandBulkInsertMariaDb : DbWriterCommandBulkLoadWithTableWriter
    {
        public DBWriterCommandBulkInsertMariaDb(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterMariaDb(context);
        }
    }
}
