/*
 * Bulk-insert command for SQL Anywhere. Its only override is CreateTableWriter, which gives the
 * inherited write path a TableWriterSqlAnywhere built from the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into the database directly using TableWriter
    /// </summary>
    internal class DBWriterCommandBulkInsertSqlAnywhere : DbWriterCommandBulkLoadWithTableWriter
    {
        public DBWriterCommandBulkInsertSqlAnywhere(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterSqlAnywhere(context);
        }
    }
}
