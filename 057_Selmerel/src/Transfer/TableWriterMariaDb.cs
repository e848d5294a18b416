/*
 * Loads batches into a MariaDB table by having the data written to a delimited file and then
 * running LOAD DATA LOCAL INFILE on that file, using the supplied connection and the writer's
 * transaction. CreateContainer supplies the file container. SendDataToDatabase reads the
 * container's path and layout, has Build turn them into the statement, and runs it.
 */
using System;
using System.Data;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    class TableWriterMariaDb : TableWriterWithBulkDataContainer
    {
        public TableWriterMariaDb(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileMySql(WriterContext);
        }

        private string Build(string filePath, DelimitedLayout layout)
        {
            var provider = WriterContext.DbInfo.GetProvider();
            // Single quotes in the path are doubled so the SQL literal stays closed. For example,
            // C:/tmp/o'k.csv becomes 'C:/tmp/o''k.csv'.
            var sb = new StringBuilder("LOAD DATA LOCAL INFILE '" + filePath.Replace("'", "''") + "' \nINTO TABLE "
                     + WriterContext.TableName);
            sb.Append(Strings.nFIELDSTERMINATEDBYENCLOSEDBYESCAPEDBYLINESTERMINATEDBYnIGNORE1LINESn);
            var fieldList = GetCommaSeparatedFieldList(layout, provider);
            sb.Append($"(\n{fieldList}) ");
            return sb.ToString();
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var fileSampler = (BulkLoadDataContainerDelimitedFile)file;
            // Backslash is an escape character in MariaDB string literals, so C:\tmp\a.csv is sent
            // as C:/tmp/a.csv.
            var sql = Build(fileSampler.FilePath.Replace("\\", "/"), fileSampler.DelimitedLayout);
            try
            {
                var cmd = new SqlCommandWithDescription
                {
                    CommandText = sql,
                    Description = Strings.InvokingMariaDbLOADDATA
                };

                cmd.Run(WriterContext.DbInfo, TraceWriter, connection, Transaction);
            }
            catch (Exception e)
            {
                // Any failure, including one raised by Run, is rethrown as a DbProviderException
                // that keeps the original exception as its inner exception.
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }
    }


    class BulkLoadFileMariaDb : BulkLoadFileMySql
    {
        public BulkLoadFileMariaDb(TableWriterContext context) : base(context)
        {
        }
    }
}
