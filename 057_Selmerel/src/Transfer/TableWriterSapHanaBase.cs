/*
 * Shared base for the DataTable-based bulk writers. It builds the bulk-insert column configuration
 * once per writer, limited to the fields listed in WriteableFieldIndexes. CreateOptions then seeds
 * each batch's options with that configuration and the context batch size.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class TableWriterSapHanaBase : TableWriterWithBulkDataContainer
    {
        protected readonly BulkInsertConfigTableColumnCollection ConfigColumns;

        protected TableWriterSapHanaBase(TableWriterContext context)
            : base(context)
        {
            var builder = new BulkInsertConfigColumnBuilder(context.DbLayout, context.DbInfo, field => context.WriteableFieldIndexes.ContainsKey(field.Index));
            ConfigColumns = builder.Build();
        }

        protected BulkInsertOptions CreateOptions(IBulkLoadDataContainer file)
        {
            var options = new BulkInsertOptions
            {
                TableName = WriterContext.TableName,
                DbInfo = WriterContext.DbInfo,
                ConfigColumns = ConfigColumns,
                itemCount = WriterContext.BatchSize
            };

            return options;
        }
    }
}
