/*
 * Sends a batch to Aurora MySQL: the records go into a delimited file, then a LOAD DATA LOCAL
 * INFILE statement is built from the file's path and layout and run on the writer's connection and
 * transaction.
 */
using System;
using System.Data;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class TableWriterAuroraMySql : TableWriterWithBulkDataContainer
    {
        public TableWriterAuroraMySql(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileAuroraMySql(WriterContext);
        }

        /// <summary>
        /// Quotes the path as a SQL literal by doubling single quotes, e.g. /tmp/o'k.csv becomes
        /// '/tmp/o''k.csv'. It then appends the table name, a localized clause and the
        /// parenthesized column list.
        /// </summary>
        private string Build(string filePath, DelimitedLayout layout)
        {
            var provider = WriterContext.DbInfo.GetProvider();
            var cmdLoad = new StringBuilder("LOAD DATA LOCAL INFILE '" + filePath.Replace("'", "''") + "' " +
                                            "\nINTO TABLE " + WriterContext.TableName +
                                            Localizable.Strings.nFIELDSTERMINATEDBYENCLOSEDBYESCAPEDBYLINESTERMINATEDBYnIGNORE1LINESn);

            var commaDelimitedFields = GetCommaSeparatedFieldList(layout, provider);

            cmdLoad.Append($"(\n{commaDelimitedFields}) ");
            return cmdLoad.ToString();
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            // Throws InvalidCastException if the container is not a delimited file.
            var dataFile = (BulkLoadDataContainerDelimitedFile)file;

            // Backslashes become forward slashes, so C:\tmp\a.csv is sent as C:/tmp/a.csv.
            string cmd = Build(dataFile.FilePath.Replace("\\", "/"), dataFile.DelimitedLayout);

            try
            {
                new SqlCommandWithDescription
                {
                    CommandText = cmd,
                    Description = Localizable.Strings.InvokingAmazonAuroraMySqlLOADDATA
                }.Run(WriterContext.DbInfo, TraceWriter, connection, Transaction);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as DbProviderException, keeping the original message and
                // inner exception.
                throw new DbProviderException(
                    string.Format(Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }
    }
}
