using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadRedshift : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandBulkLoadRedshift(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            // Returns the Redshift table writer; batching and setup come from the shared base.
            return new TableWriterRedshift(context);
        }
    }
}
