/*
 * Snowflake bulk load command. It overrides only CreateTableWriter, returning a
 * TableWriterSnowflake for the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DbWriterCommandBulkLoadSnowflake : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandBulkLoadSnowflake(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterSnowflake(context);
        }
    }
}
