/*
 * Implements the DB2 driver on the DDTek client: it registers license info, builds connection
 * strings and providers, and adds two batch-write paths. ExecuteBulkCopyCommand streams rows into
 * a table either from a DataTable or from the reader that GetDataReader produces, and wraps any
 * failure in DbProviderException. ExecuteArrayBindCommand runs one command over rowCount parameter
 * rows and converts the client's per-row statuses into core RowStatus values through GetRowStatus.
 */
using System.Data;
using System.Data.Common;
using DDTek.DB2;
using Selmerel.Core;
using Selmerel.Database;
using DbProviderException = Selmerel.Core.DbProviderException;
using DbType = Selmerel.Core.CoreDbType;
using RowStatus = Selmerel.Core.RowStatus;

namespace Selmerel.Database
{
    public class DbProviderDriverDb2DDTek : DbProviderDriverBase
    {
        /// <summary>
        /// Passes the base the embedded DB2 type-mapping resource, the DB2DbType enum and the
        /// client factory. The license call runs on every construction, so it has already run
        /// before this driver opens any connection.
        /// </summary>
        public DbProviderDriverDb2DDTek()
            :base(
                "Selmerel.Database.Drivers.DB2.DDTek.Db2DataTypesDDTek.xml", 
                typeof(DB2DbType), 
                DB2Factory.Instance)
        {
            DB2Connection.SetOEMLicenseInfo("DDAAA.Lic", "YOUR_OEM_LICENSE_KEY");
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                // The core CopyOptions value is converted by numeric value with Enum.ToObject, so
                // its bits must line up with DB2BulkCopyOptions; names are not matched.
                var copyOptions = (DB2BulkCopyOptions)Enum.ToObject(typeof(DB2BulkCopyOptions), options.CopyOptions);
                using (var bulkCopy = new DB2BulkCopy((DB2Connection)connection, copyOptions, (DB2Transaction)transaction))
                {
                    // The timeout comes from the command timeout. BatchSize equals
                    // options.itemCount, so a load of itemCount rows is sent as one batch.
                    bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;
                    bulkCopy.DestinationTableName = options.TableName;
                    bulkCopy.BatchSize = options.itemCount;

                    // write the data to the server
                    if(options.DataTable != null)
                        WriteWithDataTable(options, bulkCopy);
                    else
                        WriteWithDataReader(options, bulkCopy);
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the localized bulk-insert message and the
                // original exception as inner. This includes invalid casts of a connection or
                // transaction that came from another client type, because the casts sit inside the
                // try.
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);
            }
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new DDTekDb2ConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new Db2DbProviderDDTek(this);
        }

        /// <summary>
        /// Source and destination names are identical, so the DataTable's column names must match
        /// the configured names in the target table.
        /// </summary>
        private static void WriteWithDataTable(BulkInsertOptions options, DB2BulkCopy bulkCopy)
        {
            foreach (BulkInsertConfigTableColumn column in options.ConfigColumns)
            {
                bulkCopy.ColumnMappings.Add(column.name, column.name);
            }

            bulkCopy.WriteToServer(options.DataTable);
        }

        /// <summary>
        /// Mappings come from the reader's schema table, where column 0 holds each column's name,
        /// so every reader column maps onto an identically named table column. The reader is
        /// disposed after the write.
        /// </summary>
        private void WriteWithDataReader(BulkInsertOptions options, DB2BulkCopy bulkCopy)
        {
            using (var reader = GetDataReader(options))
            {
                foreach (DataRow schemaRow in reader.GetSchemaTable().Rows)
                {
                    bulkCopy.ColumnMappings.Add(schemaRow[0] as string, schemaRow[0] as string);
                }
                bulkCopy.WriteToServer(reader);
            }
        }

        public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
        {
            var cmd = (DB2Command)command;
            // ArrayBindCount must be set before execution so that the client treats each parameter
            // value as an array of rowCount entries.
            cmd.ArrayBindCount = rowCount;

            Provider.ExecuteNonQuery(cmd);

            // After execution, ArrayBindStatus holds one status per row, and index i of the result
            // matches parameter row i.
            var rowStatus = new RowStatus[rowCount];
            for (var i = 0; i < rowCount; i++)
            {
                rowStatus[i] = GetRowStatus(cmd.ArrayBindStatus[i]);
            }

            return rowStatus;
        }

        /// <summary>
        /// Success, Error and NoRowInserted map to OK, Failed and NoRowsInserted. Any other value
        /// throws, which aborts the whole conversion.
        /// </summary>
        private RowStatus GetRowStatus(DB2RowStatus rowStatus)
        {
            switch (rowStatus)
            {
                case DB2RowStatus.Success:
                    return RowStatus.OK;

                case DB2RowStatus.Error:
                    return RowStatus.Failed;

                case DB2RowStatus.NoRowInserted:
                    return RowStatus.NoRowsInserted;

                default:
                    throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidRowStatusP0.Text, rowStatus));
            }
        }
    }
}
