using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Updates data using TableWriterParameterArrayUpdate.
    /// </summary>
    internal class DbWriterCommandArrayUpdate : DbWriterCommandBulkLoadWithTableWriter
    {
        public DbWriterCommandArrayUpdate(CommandSetBase commandSet) : base(commandSet)
        { }

        protected override DatabaseAction DatabaseAction => DatabaseAction.Updated;

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterParameterArrayUpdate(context);
        }

        protected override TableWriterContext CreateTableWriterContext()
        {
            var context = base.CreateTableWriterContext();
            context.WriteType = TableWriteType.Array;
            return context;
        }
    }
}
