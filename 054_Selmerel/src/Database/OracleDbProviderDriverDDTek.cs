/*
 * Implements the Oracle driver on the DDTek client. CreateParameter adjusts the base parameter so
 * that certain core types land on specific Oracle types. ExecuteArrayBindCommand runs one command
 * over rowCount rows of array-bound parameters and translates each row's status.
 * ExecuteBulkCopyCommand loads a table from a DataTable or from the reader that GetDataReader
 * returns. Connection strings and providers come from the Oracle-specific builder and provider
 * classes.
 */
using System.Data;
using System.Data.Common;
using DDTek.Oracle;
using Selmerel.Core;
using Selmerel.Database;
using DbException = System.Data.Common.DbException;
using RowStatus = Selmerel.Core.RowStatus;

namespace Selmerel.Database
{
    public class OracleDbProviderDriverDDTek : DbProviderDriverBase
    {
        /// <summary>
        /// Hands the base the embedded Oracle type-mapping resource, the OracleDbType enum and the
        /// client factory.
        /// </summary>
        public OracleDbProviderDriverDDTek()
            :base(
                "Selmerel.Database.Drivers.Oracle.DDTek.OracleDataTypesDDTek.xml", 
                typeof(OracleDbType), 
                OracleFactory.Instance)
        {
        }
        
        public override DbParameter CreateParameter(string parameterName, CoreDbType type)
        {
            var providerType = type;

            // The base creates a Timestamp parameter as DateTime and the type is overridden below,
            // so the base mapping never sees Timestamp itself.
            if (type == CoreDbType.Timestamp)
            {
                providerType = CoreDbType.DateTime;
            }

            var parameter = (OracleParameter) base.CreateParameter(parameterName, providerType);

            // Trace for Timestamp: the base builds a DateTime parameter, GetOracleDbType returns
            // TimeStamp, and that replaces the OracleDbType. For a type the switch does not list,
            // the result is 0 and the base choice stands.
            var providerDbType = GetOracleDbType(type);
            if (providerDbType != 0)
                parameter.OracleDbType = providerDbType;

            // Boolean travels as a Decimal of size 1, which pairs with the Decimal mapping below.
            if (type == CoreDbType.Boolean)
                parameter.Size = 1;

            return parameter;
        }

        /// <summary>
        /// Returns 0 as a "no override" marker for every unlisted type. Both Int64 and Boolean go
        /// to Decimal, UByte goes to NChar and Binary goes to Raw.
        /// </summary>
        private static OracleDbType GetOracleDbType(CoreDbType type)
        {
            switch (type)
            {
                case CoreDbType.BFile:
                    return OracleDbType.BFile;

                case CoreDbType.UByte:
                    return OracleDbType.NChar;

                case CoreDbType.WString:
                    return OracleDbType.NVarchar2;

                case CoreDbType.Binary:
                    return OracleDbType.Raw;

                case CoreDbType.Date:
					return OracleDbType.Date;

                case CoreDbType.Xml:
                    return OracleDbType.XmlType;

                case CoreDbType.Single:
                    return OracleDbType.Single;

                case CoreDbType.Blob:
                    return OracleDbType.Blob;

                case CoreDbType.Int64:
                    return OracleDbType.Decimal;

                case CoreDbType.Double:
                    return OracleDbType.Double;

                case CoreDbType.Timestamp:
                    return OracleDbType.TimeStamp;

                case CoreDbType.Boolean:
                    return OracleDbType.Decimal;

                default:
                    return 0;
            }
        }

        public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
        {
            // The cast throws if the command was not created by the Oracle client.
            var cmd = (OracleCommand)command;

            // With ArrayBindCount set, each parameter value is an array of rowCount entries, and
            // all of them run in the single ExecuteNonQuery call below.
            cmd.ArrayBindCount = rowCount;

            var rowStatus = new RowStatus[rowCount];

            Provider.ExecuteNonQuery(cmd);

            // After execution, ArrayBindStatus has one entry per row. A status that GetRowStatus
            // does not know throws, and all results are discarded.
            for (var i = 0; i < rowCount; i++)
            {
                rowStatus[i] = GetRowStatus(cmd.ArrayBindStatus[i]);
            }

            return rowStatus;
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                // CopyOptions is converted by numeric value into OracleBulkCopyOptions, so the two
                // enums' values must coincide.
                var copyOptions = (OracleBulkCopyOptions)Enum.ToObject(typeof(OracleBulkCopyOptions), options.CopyOptions);
                using (var bulkCopy = new OracleBulkCopy((OracleConnection)connection, copyOptions, (OracleTransaction)transaction))
                {
                    bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;
                    bulkCopy.DestinationTableName = options.TableName;
                    // BatchSize equals itemCount, so a load of itemCount rows goes in one batch.
                    bulkCopy.BatchSize = options.itemCount;

                    // write the data to the server
                    if(options.DataTable != null)
                        WriteWithDataTable(options, bulkCopy);
                    else
                        WriteFromDataReader(options, bulkCopy);

                    // Close is called explicitly before the using block disposes the bulk copy. If
                    // the write throws, Close is skipped and disposal is left to the using block.
                    bulkCopy.Close();
                }
            }
            catch (Exception ex)
            {
                // All failures, including invalid casts of the connection or transaction, surface
                // as DbProviderException with the original as the inner exception.
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Maps each configured column by an identical source and destination name, then writes
        /// every row of the DataTable.
        /// </summary>
        protected static void WriteWithDataTable(BulkInsertOptions options, OracleBulkCopy bulkCopy)
        {
            foreach (BulkInsertConfigTableColumn column in options.ConfigColumns)
            {
                bulkCopy.ColumnMappings.Add(column.name, column.name);
            }
            bulkCopy.WriteToServer(options.DataTable);
        }

        /// <summary>
        /// Column 0 of the reader's schema table is the column name. A null, empty or blank name
        /// throws before any data is written, and the reader is disposed afterward.
        /// </summary>
        protected void WriteFromDataReader(BulkInsertOptions options, OracleBulkCopy bulkCopy)
        {
            using (var reader = GetDataReader(options))
            {
                foreach (DataRow schemaRow in reader.GetSchemaTable().Rows)
                {
                    if(string.IsNullOrWhiteSpace(schemaRow[0] as string)) throw new CPException(Selmerel.Localization.Localizable.Messages.ColumnNameWasEmtpy.Text);
					bulkCopy.ColumnMappings.Add((string)schemaRow[0], (string)schemaRow[0]);

				}
                bulkCopy.WriteToServer(reader);
            }
        }

        /// <summary>
        /// Translates the client's row status; an unrecognized value throws DbProviderException
        /// naming it.
        /// </summary>
        private RowStatus GetRowStatus(OracleRowStatus rowStatus)
        {
            switch (rowStatus)
            {
                case OracleRowStatus.Success:
                    return RowStatus.OK;

                case OracleRowStatus.Error:
                    return RowStatus.Failed;

                case OracleRowStatus.NoRowInserted:
                    return RowStatus.OK;

                default:
                    throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidRowStatusP0.Text, rowStatus));
            }
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new OracleConnectionStringBuilderDDTek();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new OracleDbProviderDDTek(this);
        }
    }
}
