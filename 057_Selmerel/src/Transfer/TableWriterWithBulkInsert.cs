/*
 * Bulk-copy table writers that pass a filled data container to the provider's bulk insert, in the
 * current transaction. The shared base builds the column mapping once, limited to fields whose
 * index is in WriteableFieldIndexes. It reads the bulk-copy flags from the writer options, falling
 * back to SqlBulkCopyOptions.Default, and creates a BulkInsertOptions for each send. The DataTable
 * variant sends an in-memory table; the reader variant streams a binary file and adds identity and
 * trigger flags when they apply.
 */
using System;
using System.Data;

namespace Selmerel.Transfer
{
    internal abstract class TableWriterWithSqlBulkCopyBase : TableWriterWithBulkDataContainer
    {
        private readonly int BulkCopyOptions;
        protected readonly Selmerel.Core.BulkInsertConfigTableColumnCollection ConfigColumns;

        protected TableWriterWithSqlBulkCopyBase(TableWriterContext context)
            : base(context)
        {
            BulkInsertConfigColumnBuilder bulkInsertConfigColumnBuilder =
                new BulkInsertConfigColumnBuilder(context.DbLayout, context.DbInfo, (BaseField field) =>
                {
                    return context.WriteableFieldIndexes.ContainsKey(field.Index);
                });
            ConfigColumns = bulkInsertConfigColumnBuilder.Build();
            // The explicit cast expects DbWriterOptionsWithTable. A null writer or null
            // BulkCopyOptions falls back to the default flags.
            BulkCopyOptions = ((DbWriterOptionsWithTable)context.DbWriter?.Options)?.BulkCopyOptions
                ?? (int)Microsoft.Data.SqlClient.SqlBulkCopyOptions.Default;
        }

        /// <summary>
        /// A new options object is built for each send, so flags OR-ed in later by a subclass apply
        /// only to that send. itemCount is the container's written count.
        /// </summary>
        protected Selmerel.Core.BulkInsertOptions CreateOptions(IBulkLoadDataContainer file)
        {
            var options = new Selmerel.Core.BulkInsertOptions
            {
                TableName = WriterContext.TableName,
                DbInfo = WriterContext.DbInfo,
                ConfigColumns = ConfigColumns,
                itemCount = file.WrittenCount,
                CopyOptions = BulkCopyOptions,
            };
            return options;
        }
    }

    internal class TableWriterWithSqlBulkCopyDataTable : TableWriterWithSqlBulkCopyBase
    {
        public TableWriterWithSqlBulkCopyDataTable(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerDataTable(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            Selmerel.Core.BulkInsertOptions options = CreateOptions(file);
            // The table is disposed when the bulk insert returns or throws.
            options.DataTable = ((BulkLoadDataContainerDataTable)file).DataTable;
            using (options.DataTable)
            {
                // Enlists in Transaction, like the reader-based writers.
                WriterContext.DbInfo.GetProvider().ExecuteBulkCommandInsert(connection, Transaction, options);
            }
        }
    }

    internal class TableWriterWithSqlBulkCopyDataReader : TableWriterWithSqlBulkCopyBase
    {
        public TableWriterWithSqlBulkCopyDataReader(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerBinaryFile(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            Selmerel.Core.BulkInsertOptions options = CreateOptions(file);
            var bulkLoadDataContainerBinaryWithDataReaderFile = (BulkLoadDataContainerBinaryFile)file;
            options.Reader = bulkLoadDataContainerBinaryWithDataReaderFile.CreateReader();

            // KeepIdentity is added only when the layout has a system-generated key and the
            // options ask to preserve those ids.
            if (DbLayout.HasSystemGeneratedKey && DbLayout.WriterOptions.PreserveSystemGeneratedIds)
            {
                options.CopyOptions |= (int)Microsoft.Data.SqlClient.SqlBulkCopyOptions.KeepIdentity;
            }

            var incrementalReadStrategy = DbLayout.ReaderOptions.IncrementalReadStrategy;
            SetFireTriggersOptionIfTableCdc(options, incrementalReadStrategy);

            // A terminating writer closes the reader without sending; otherwise the using block
            // disposes it after the insert.
            if (IsTerminating)
            {
                options.Reader.Close();
            }
            else
            {
                using (options.Reader)
                {
                    WriterContext.DbInfo.GetProvider()
                        .ExecuteBulkCommandInsert(connection, Transaction, options);
                }
            }
        }
        
        /// <summary>
        /// If the table has CDC enabled, we need to set the FireTriggers option to true.
        /// This is done to ensure that the CDC triggers are fired for every bulk insert operation.
        /// </summary>
        private void SetFireTriggersOptionIfTableCdc(
            Selmerel.Core.BulkInsertOptions options, IncrementalReadStrategy readStrategy)
        {
            // The read strategy is switched to TriggerCDC only for the IsCdcEnabledOnTable check,
            // then set back to the value the caller passed in.
            DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.TriggerCDC;
            if (DbLayout.ReaderOptions.IsCdcEnabledOnTable(Provider))
            {
                options.CopyOptions |= (int)Microsoft.Data.SqlClient.SqlBulkCopyOptions.FireTriggers;
            }

            DbLayout.ReaderOptions.IncrementalReadStrategy = readStrategy;
        }
    }
}
