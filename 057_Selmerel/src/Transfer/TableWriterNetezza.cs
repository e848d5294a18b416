using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Loads each batch into Netezza from a comma-delimited file that the server reads through the
    /// client as an external table: INSERT ... SELECT * FROM EXTERNAL 'file' (...) USING (...).
    /// </summary>
    internal class TableWriterNetezza : TableWriterWithBulkDataContainer
    {
        public TableWriterNetezza(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerDelimitedFile(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var dataFile = (BulkLoadDataContainerDelimitedFile)file;
            var sql = Build(dataFile);
            try
            {
                using var cmd = Provider.CreateCommand(sql);
                cmd.Connection = connection;
                cmd.Transaction = Transaction;
                var recordsAffected = Provider.ExecuteNonQuery(cmd);

                TraceWriter.WriteRecordTrace(TraceEvent.BatchInserted, DbLayout.Name,
                    Messages.BatchInsertExecuted_CountP0_SQLP1.Text, recordsAffected, sql);
            }
            catch (Exception e)
            {
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
        }

        /// <summary>
        /// The column order follows the fields written to the file; each external column takes the
        /// type of its table column.
        /// </summary>
        private string Build(BulkLoadDataContainerDelimitedFile dataFile)
        {
            var fields = dataFile.DelimitedLayout.Fields
                .Cast<FileField>()
                .Where(item => item.IsWritable && (WriterContext.FieldFilter is null || WriterContext.FieldFilter(item)))
                .ToArray();

            var columns = fields.Select(item => Provider.BuildColumnName(item.Header)).ToDelimitedString(", ");
            var columnTypes = fields
                .Select(item => $"{Provider.BuildColumnName(item.Header)} {Provider.GetColumnTypeString((DbLayoutField)DbLayout.Fields[item.Index])}")
                .ToDelimitedString(", ");

            return $"INSERT INTO {WriterContext.TableName} ( {columns} ) SELECT * FROM EXTERNAL '{dataFile.FilePath}' ( {columnTypes} ) " +
                   "USING (DELIM ',' QUOTEDVALUE 'DOUBLE' NULLVALUE '' REMOTESOURCE 'ODBC' encoding 'internal' ctrlchars true )";
        }
    }
}
