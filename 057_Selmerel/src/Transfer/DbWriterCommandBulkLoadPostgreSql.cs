/*
 * PostgreSQL bulk load command whose only override chooses the table writer class. The rest of the
 * write path is inherited.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the PostgreSql database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadPostgreSql : DbWriterCommandBulkLoadWithTableWriter
    {

        public DbWriterCommandBulkLoadPostgreSql(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            // A static flag on JaldaLinContext selects between the two PostgreSQL table writers.
            // It is read each time a writer is created.
            if (JaldaLinContext.UsePostgreSQL2)
            {
                return new TableWriterPostgreSql2(context);
            }

            return new TableWriterPostgreSql(context);
        }
    }
}
