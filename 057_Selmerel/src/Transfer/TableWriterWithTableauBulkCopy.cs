/*
 * Bulk-copy table writers that send rows through the provider's bulk insert in the current
 * transaction. The base builds the column mapping once from the writeable fields and creates a
 * fresh BulkInsertOptions for each send, with no copy flags. Both concrete writers fill a binary
 * file container and stream it through a reader, closing the reader unsent when the writer is
 * terminating.
 */
using System.Data;

namespace Selmerel.Transfer
{
    internal abstract class TableWriterWithTableauBulkCopyBase : TableWriterWithBulkDataContainer
    {
        protected readonly Selmerel.Core.BulkInsertConfigTableColumnCollection ConfigColumns;

        protected TableWriterWithTableauBulkCopyBase(TableWriterContext context)
            : base(context)
        {
            // Only fields whose index appears in WriteableFieldIndexes get a mapped column.
            BulkInsertConfigColumnBuilder bulkInsertConfigColumnBuilder =
                new BulkInsertConfigColumnBuilder(context.DbLayout, context.DbInfo, (BaseField field) =>
                {
                    return context.WriteableFieldIndexes.ContainsKey(field.Index);
                });
            ConfigColumns = bulkInsertConfigColumnBuilder.Build();
        }

        /// <summary>
        /// Sets no CopyOptions, unlike the SQL bulk-copy base, so the provider gets whatever the
        /// options default to.
        /// </summary>
        protected Selmerel.Core.BulkInsertOptions CreateOptions(IBulkLoadDataContainer file)
        {
            var options = new Selmerel.Core.BulkInsertOptions
            {
                TableName = WriterContext.TableName,
                DbInfo = WriterContext.DbInfo,
                ConfigColumns = ConfigColumns,
                itemCount = file.WrittenCount,
            };
            return options;
        }
    }

    internal class TableWriterWithTableauBulkCopyDataTable : TableWriterWithTableauBulkCopyBase
    {
        public TableWriterWithTableauBulkCopyDataTable(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            // This variant also uses the binary file container, despite its name, so both
            // subclasses send data the same way.
            return new BulkLoadDataContainerBinaryFile(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            Selmerel.Core.BulkInsertOptions options = CreateOptions(file);
            var bulkLoadDataContainerBinaryFile = (BulkLoadDataContainerBinaryFile)file;
            options.Reader = bulkLoadDataContainerBinaryFile.CreateReader();
            // A terminating writer closes the reader and skips the insert; otherwise the using
            // block disposes the reader after the insert returns or throws.
            if (IsTerminating)
            {
                options.Reader.Close();
            }
            else
            {
                using (options.Reader)
                {
                    WriterContext.DbInfo.GetProvider().ExecuteBulkCommandInsert(connection, Transaction, options);
                }
            }
        }
    }

    internal class TableWriterWithTableauBulkCopyDataReader : TableWriterWithTableauBulkCopyBase
    {
        public TableWriterWithTableauBulkCopyDataReader(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerBinaryFile(WriterContext);
        }

        /// <summary>
        /// Same path as the DataTable variant: a reader over the binary file and one bulk insert
        /// per send.
        /// </summary>
        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            Selmerel.Core.BulkInsertOptions options = CreateOptions(file);
            var bulkLoadDataContainerBinaryFile = (BulkLoadDataContainerBinaryFile)file;
            options.Reader = bulkLoadDataContainerBinaryFile.CreateReader();
            if (IsTerminating)
            {
                options.Reader.Close();
            }
            else
            {
                using (options.Reader)
                {
                    WriterContext.DbInfo.GetProvider().ExecuteBulkCommandInsert(connection, Transaction, options);
                }
            }
        }
    }
}
