using System;
using System.Data;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Loads each batch into MySQL from a delimited file with LOAD DATA LOCAL INFILE.
    /// </summary>
    internal class TableWriterMySql : TableWriterWithBulkDataContainer
    {
        public TableWriterMySql(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileMySql(WriterContext);
        }

        private string Build(string filePath, DelimitedLayout layout)
        {
            var provider = WriterContext.DbInfo.GetProvider();
            // Single quotes in the path are doubled so the path stays one SQL string literal.
            var sb = new StringBuilder("LOAD DATA LOCAL INFILE '" + filePath.Replace("'", "''") + "' \nINTO TABLE "
                                       + WriterContext.TableName);
            sb.Append(Strings.nFIELDSTERMINATEDBYENCLOSEDBYESCAPEDBYLINESTERMINATEDBYnIGNORE1LINESn);
            // The column list tells LOAD DATA which table column each file field goes into, in
            // file order.
            var fieldList = GetCommaSeparatedFieldList(layout, provider);
            sb.Append($"(\n{fieldList}) ");
            return sb.ToString();
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var dataFile = (BulkLoadDataContainerDelimitedFile)file;
            // Backslashes become forward slashes because LOAD DATA treats backslash as an escape
            // character inside the file name literal.
            var sql = Build(dataFile.FilePath.Replace("\\", "/"), dataFile.DelimitedLayout);
            try
            {
                new SqlCommandWithDescription
                {
                    CommandText = sql,
                    Description = Strings.InvokingMySQLLOADDATA
                }.Run(WriterContext.DbInfo, TraceWriter, connection, Transaction);
            }
            catch (Exception e)
            {
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }
    }
}
