/*
 * Vertica bulk load command. It overrides only CreateTableWriter, returning a TableWriterVertica
 * for the supplied context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DbWriterCommandBulkLoadVertica : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandBulkLoadVertica(CommandSetBase commandSet) : base(commandSet)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterVertica(context);
        }
    }
}
