/*
 * Insert command that pairs a TableWriterParameterArrayInsert with a context whose WriteType is
 * Array. Everything else about the context and the write path is inherited.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data using TableWriterParameterArrayInsert.
    /// </summary>
    internal class DbWriterCommandArrayInsert : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandArrayInsert(CommandSetBase commandSet) : base(commandSet)
        { }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterParameterArrayInsert(context);
        }

        protected override TableWriterContext CreateTableWriterContext()
        {
            var context = base.CreateTableWriterContext();
            // This is the only change to the inherited context; all other values stay as the base
            // built them.
            context.WriteType = TableWriteType.Array;
            return context;
        }
    }
}
