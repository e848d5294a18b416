/*
 * Implements the Sybase driver on the DDTek client. It registers license info at construction and
 * runs array-bound commands over rowCount rows, converting each row's status. It bulk-loads tables
 * through SybaseBulkCopy from the reader that GetDataReader returns. Errors from execution, status
 * conversion and bulk copy all reach callers as DbProviderException.
 */
using System.Data;
using DDTek.Sybase;
using Selmerel.Core;
using DbProviderException = Selmerel.Core.DbProviderException;
using DataType = Selmerel.Core.CoreDbType;
using RowStatus = Selmerel.Core.RowStatus;

namespace Selmerel.Database
{
    public class SybaseDbProviderDriver : DbProviderDriverBase
    {
        /// <summary>
        /// Supplies the embedded Sybase type-mapping resource, the SybaseDbType enum and the client
        /// factory. The license call runs each time the driver is constructed.
        /// </summary>
        public SybaseDbProviderDriver() :
            base(
                "Selmerel.Database.Drivers.Sybase.SybaseDataTypesDDTek.xml", 
                typeof(SybaseDbType), 
                SybaseFactory.Instance)
        {
            SybaseConnection.SetOEMLicenseInfo("DDAAA.Lic", "YOUR_OEM_LICENSE_KEY");
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SybaseConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SybaseDbProviderDDTek(this);
        }

        public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
        {
            var cmd = (SybaseCommand)command;

            // With ArrayBindCount set to rowCount, the single ExecuteNonQuery below runs every
            // parameter row.
            cmd.ArrayBindCount = rowCount;

            var rowStatus = new RowStatus[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                rowStatus[i] = RowStatus.OK;
            }

            // Execution errors are rewrapped with only their own message, unlike the bulk path,
            // which uses localized text.
            try
            {
                Provider.ExecuteNonQuery(cmd);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }

            // Status conversion has its own wrapper, so a failure reading ArrayBindStatus or an
            // unknown status value surfaces as DbProviderException with the original as the inner
            // exception.
            try
            {
                for (int i = 0; i < rowCount; i++)
                {
                    rowStatus[i] = GetRowStatus(cmd.ArrayBindStatus[i]);
                }
            }
            catch(Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }

            return rowStatus;
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                // A non-null transaction is rejected at once, and the bulk copy is built from the
                // connection alone. This throw is caught below and rewrapped with the
                // constraint-failure message.
                if(transaction != null)
                    throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.SybaseBulkInsertDoesNotSupportTransactions.Text));

                // CopyOptions is converted by numeric value into SybaseBulkCopyOptions, so the
                // enum values must correspond.
                var copyOptions = (SybaseBulkCopyOptions)Enum.ToObject(typeof(SybaseBulkCopyOptions), options.CopyOptions);
                using (var bulkCopy = new SybaseBulkCopy((SybaseConnection)connection, copyOptions))
                {
                    bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;

                    // Columns map by identical name from ConfigColumns. No BatchSize is set, so
                    // the client's own setting stays in effect.
                    foreach (BulkInsertConfigTableColumn column in options.ConfigColumns)
                    {
                        bulkCopy.ColumnMappings.Add(column.name, column.name);
                    }

                    bulkCopy.DestinationTableName = options.TableName;

                    using (var reader = GetDataReader(options))
                    {
                        bulkCopy.WriteToServer(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorExecutingBulkInsert_ThisCouldBeDueToFailureOfAUniquePrimaryKeyForeignKeyNullOrOtherDatabaseConstraint_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Maps Success, Error and NoRowInserted to OK, Failed and NoRowsInserted; other values
        /// throw with the InvalidRowStatusP01 message.
        /// </summary>
        private RowStatus GetRowStatus(SybaseRowStatus rowStatus)
        {
            switch (rowStatus)
            {
                case SybaseRowStatus.Success:
                    return RowStatus.OK;

                case SybaseRowStatus.Error:
                    return RowStatus.Failed;

                case SybaseRowStatus.NoRowInserted:
                    return RowStatus.NoRowsInserted;

                default:
                    throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidRowStatusP01.Text, rowStatus));
            }
        }
    }
}
