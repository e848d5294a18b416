using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Database2;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Loads each batch into PostgreSQL from a CSV file with a header row, streamed to the server
    /// through COPY ... FROM STDIN, so the file only has to exist on the client.
    /// </summary>
    internal class TableWriterPostgreSql : TableWriterWithBulkDataContainer
    {
        public TableWriterPostgreSql(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            // COPY ... HEADER CSV skips the first line, so the header row is always written.
            return new BulkLoadDataContainerDelimitedFile(WriterContext) { WriteHeaders = true };
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var dataFile = (BulkLoadDataContainerDelimitedFile)file;
            var provider = (PostgreSqlDbProvider)WriterContext.DbInfo.GetProvider();
            var columns = GetCommaSeparatedFieldList(dataFile.DelimitedLayout, provider);
            try
            {
                provider.WriteUsingUsingStdIn(connection, Transaction, WriterContext.DbInfo.CommandTimeOut,
                    dataFile.FilePath, WriterContext.TableName, columns);
            }
            catch (Exception e)
            {
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }
    }
}
