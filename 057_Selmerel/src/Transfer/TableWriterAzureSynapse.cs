/*
 * Loads a batch into Azure Synapse by writing it to a delimited file. That file, together with the
 * column list, table name and timeout, is handed to the provider's cloud-storage bulk load. The
 * FTP connection settings must name a staging root first.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class TableWriterAzureSynapse : TableWriterWithBulkDataContainer
    {
        public TableWriterAzureSynapse(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileAzureSynapse(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            // Checked before anything else; with no staging root the load stops with a
            // TransferException.
            if (string.IsNullOrEmpty(WriterContext.DbInfo.FtpConnectInfo.RootPath))
                throw new TransferException(Localizable.Messages.PleaseProvideStagingLocationForBulk.Text);

            // The using disposes the container when this method ends, so it must not be reused
            // afterwards.
            using var dataFile = (BulkLoadDataContainerDelimitedFile)file;
            var layout = dataFile.DelimitedLayout;

            var commaDelimitedFields = GetCommaSeparatedFieldList(layout, WriterContext.DbInfo.GetProvider());

            try
            {
                // IsNullAsEmpty is the inverse of the layout's WriteNullStringAsEmptyString
                // option.
                BulkLoadStagingAreaProperties props = new()
                {
                    Columns = commaDelimitedFields,
                    FilePath = dataFile.FilePath,
                    TableName = WriterContext.TableName,
                    CommandTimeOut = WriterContext.DbInfo.CommandTimeOut,
                    TraceWriter = TraceWriter,
                    IsNullAsEmpty = !WriterContext.DbLayout.WriterOptions.WriteNullStringAsEmptyString
                };

                WriterContext
                    .DbInfo
                    .GetProvider()
                    .BulkLoadUsingCloudStorage(connection, DbInfo, Transaction, props);
            }
            catch (CPException ce)
            {
                // Only CPException is converted to TransferException; other exceptions propagate
                // unchanged.
                throw new TransferException(ce);
            }
        }
    }
}
