/*
 * Bulk-inserts each batch into SAP HANA from the in-memory DataTable container. The table is
 * wrapped in a DataTableReader and passed, with options built by the base class and copy flags, to
 * the provider's bulk insert within the current transaction.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    class TableWriterSapHana : TableWriterSapHanaBase
    {
        public TableWriterSapHana(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new SapHanaBulkLoadDataContainerDataTable(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var options = CreateOptions(file);

            var dataContainer = (SapHanaBulkLoadDataContainerDataTable)file;

            // itemCount starts at the context batch size and is lowered for a smaller batch. For
            // example, a batch size of 50,000 with a final batch of 1,200 rows gives 1,200.
            if (dataContainer.WrittenCount < options.itemCount)
            {
                options.itemCount = dataContainer.WrittenCount;
            }

            options.TableInfo ??= new TableInfo(WriterContext.TableName);
            options.Reader = new DataTableReader(dataContainer.DataTable);

            SetCopyOptions(options);

            // While terminating, the reader is closed and nothing is sent.
            if (IsTerminating)
            {
                options.Reader.Close();
                return;
            }

            using (options.Reader)
                WriterContext.DbInfo.GetProvider().ExecuteBulkCommandInsert(connection, Transaction, options);
        }

        /// <summary>
        /// Sets flag bit 1 when the table has a system-generated key whose ids are to be preserved.
        /// TableWriterSqlAnywhere overrides this to use bit 2.
        /// </summary>
        protected virtual void SetCopyOptions(BulkInsertOptions options)
        {
            if (DbLayout.HasSystemGeneratedKey && DbLayout.WriterOptions.PreserveSystemGeneratedIds)
            {
                options.CopyOptions |= 1;
            }
        }
    }
}
