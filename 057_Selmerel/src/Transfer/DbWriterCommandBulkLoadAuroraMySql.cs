/*
 * Bulk load command for Aurora MySQL. Its only override is CreateTableWriter, which returns a
 * TableWriterAuroraMySql for the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadAuroraMySql : DbWriterCommandBulkLoadWithTableWriter
    {

        public DbWriterCommandBulkLoadAuroraMySql(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterAuroraMySql(context);
        }
    }
}
