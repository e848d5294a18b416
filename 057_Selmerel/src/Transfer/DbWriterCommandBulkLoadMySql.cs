using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadMySql : DbWriterCommandBulkLoadWithTableWriter
    {

        public DbWriterCommandBulkLoadMySql(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            // Returns the MySQL table writer; batching and setup come from the shared base.
            return new TableWriterMySql(context);
        }
    }
}
