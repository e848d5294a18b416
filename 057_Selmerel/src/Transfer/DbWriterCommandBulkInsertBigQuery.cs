/*
 * BigQuery write command whose database action is fixed at construction. The same action goes into
 * the table writer context as DbAction and is also passed to TableWriterBigQuery.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DbWriterCommandBulkInsertBigQuery : DbWriterCommandBulkLoadWithTableWriter
    {
        private readonly DatabaseAction BqAction;

        public DbWriterCommandBulkInsertBigQuery(CommandSetBase commandSet, DatabaseAction action) : base(commandSet)
        {
            BqAction = action;
        }

        /// <summary>
        /// Builds the context from scratch instead of calling the base. DbAction therefore comes
        /// from BqAction rather than the virtual DatabaseAction property, and WriteKeysForUpdate is
        /// set to true. The other fields are filled the same way DbWriterCommandBase fills them.
        /// </summary>
        protected override TableWriterContext CreateTableWriterContext()
        {
            var tableWriterContext = new TableWriterContext()
            {
                DbInfo = DbInfo,
                DbLayout = (DbLayout)CommandSet.Writer.Layout,
                TableName = Provider.BuildTableName(WriterOptions.TableInfo),
                FlowContext = Context,
                KeyFieldNames = WriterOptions.KeyFields.ToArray(),
                BatchSize = WriterOptions.BulkInsertBatchSize,
                ConnectionProvider = CommandSet.WriteStrategy,
                DbWriter = CommandSet.Writer,
                DbAction = BqAction,
                WriteKeysForUpdate = true
            };

            return tableWriterContext;
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterBigQuery(context, BqAction);
        }
    }

}
