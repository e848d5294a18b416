/*
 * Bulk load command for Azure Synapse. Its only override is CreateTableWriter, which returns a
 * TableWriterAzureSynapse for the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadAzureSynapse : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandBulkLoadAzureSynapse(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterAzureSynapse(context);
        }
    }
}
