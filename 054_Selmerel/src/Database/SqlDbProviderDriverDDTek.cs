/*
 * Implements the SQL Server driver on the DDTek client. ExecuteArrayBindCommand marks each
 * array-bound parameter value as null or default, runs the command once for all rows, and converts
 * the per-row statuses it gets back. ExecuteBulkCopyCommand loads a table through the generic
 * DbBulkCopy from the reader that GetDataReader returns, mapping configured columns by name.
 */
using System.Data;
using System.Data.Common;
using DDTek.Data.Common;
using DDTek.SQLServer;
using Selmerel.Core;
using Selmerel.Database;
using DbProviderException = Selmerel.Core.DbProviderException;
using RowStatus = Selmerel.Core.RowStatus;

namespace Selmerel.Database
{
    public class SqlDbProviderDriverDDTek : DbProviderDriverBase
    {
        /// <summary>
        /// Gives the base the embedded SQL Server type-mapping resource, the SQLServerDbType enum
        /// and the client factory.
        /// </summary>
        public SqlDbProviderDriverDDTek()
            :base(
                "Selmerel.Database.Drivers.SQL_Server.SqlServerDataTypes.xml", 
                typeof(SQLServerDbType), 
                SQLServerFactory.Instance)
        {
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SqlConnectionStringBuilderDDTek();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SqlDbProviderDDTek(this);
        }

        public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
        {
            var cmd = (SQLServerCommand)command;

            cmd.ArrayBindCount = rowCount;

            // The per-parameter status arrays must be in place before execution, because they tell
            // the client which row values are null.
            foreach (SQLServerParameter parameter in cmd.Parameters)
            {
                SetParameterStatus(parameter, rowCount);
            }

            Provider.ExecuteNonQuery(cmd);

            // When the client reports no statuses, the method returns null instead of an array, so
            // callers must handle a null result.
            if (cmd.ArrayBindStatus == null || cmd.ArrayBindStatus.Length == 0)
            {
                return null;
            }

            var rowStatus = new RowStatus[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                rowStatus[i] = GetRowStatus(cmd.ArrayBindStatus[i]);
            }

            return rowStatus;
        }

        /// <summary>
        /// Each parameter's Value must be an object array with one element per row; the cast throws
        /// if it is not. A null element is flagged Null and any other value Default, so values {5,
        /// null, 7} with rowCount 3 give {Default, Null, Default}.
        /// </summary>
        private void SetParameterStatus(SQLServerParameter parameter, int rowCount)
        {
            var status = new SQLServerParameterStatus[rowCount];
            var values = (object[])parameter.Value;

            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == null)
                    status[i] = SQLServerParameterStatus.Null;
                else
                    status[i] = SQLServerParameterStatus.Default;
            }

            parameter.ArrayBindStatus = status;
        }

        /// <summary>
        /// Success, Error and NoRowInserted map to OK, Failed and NoRowsInserted; anything else
        /// throws DbProviderException naming the status.
        /// </summary>
        private RowStatus GetRowStatus(SQLServerRowStatus rowStatus)
        {
            switch (rowStatus)
            {
                case SQLServerRowStatus.Success:
                    return RowStatus.OK;

                case SQLServerRowStatus.Error:
                    return RowStatus.Failed;

                case SQLServerRowStatus.NoRowInserted:
                    return RowStatus.NoRowsInserted;

                default:
                    throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidRowStatusP0.Text, rowStatus));
            }
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                // Default copy options are always used here: options.CopyOptions is not read, and
                // no BatchSize is set.
                var copyOptions = DbBulkCopyOptions.Default;

                // The connection and transaction are cast to the common DbConnection and
                // DbTransaction types; a null transaction passes through the cast unchanged.
                using (var bulkCopy = new DbBulkCopy((DbConnection)connection, copyOptions, (DbTransaction)transaction))
                {
                    bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;

                    // Mappings come from ConfigColumns with identical source and destination
                    // names, so the reader's column names must match the configured ones.
                    foreach (BulkInsertConfigTableColumn column in options.ConfigColumns)
                    {
                        bulkCopy.ColumnMappings.Add(column.name, column.name);
                    }

                    bulkCopy.DestinationTableName = options.TableName;

                    // write the data to the server
                    using (var reader = GetDataReader(options))
                    {
                        bulkCopy.WriteToServer(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether a bad cast or a failing write, is rethrown as
                // DbProviderException with the localized bulk-insert message.
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);
            }
        }
    }
}
