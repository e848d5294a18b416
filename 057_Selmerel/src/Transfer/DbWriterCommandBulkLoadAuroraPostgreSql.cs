using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the PostgreSql database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadAuroraPostgreSql : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandBulkLoadAuroraPostgreSql(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            // Returns the Aurora PostgreSQL table writer; batching and setup come from the shared
            // base.
            return new TableWriterAuroraPostgreSql(context);
        }
    }
}
