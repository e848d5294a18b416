/*
 * Plugs IBM DB2 into the provider framework through the IBM.Data.Db2 client. A connection-string
 * builder turns DatabaseInfo into a DB2 "host:port" connection string, and a type list maps DB2
 * column type names to core types and DB2Type values. The driver creates the provider, supplies
 * that builder, fixes up timestamp parameters and runs bulk copies. A bulk copy takes rows from a
 * supplied DataTable or, failing that, from a data reader obtained through the base class. Every
 * bulk-copy failure reaches the caller as a DbProviderException.
 */
#pragma warning disable 1591

using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Packaging;
using static Selmerel.Localization.Localizable;
using IBM.Data.Db2;
namespace Selmerel.Database
{

    /// <summary>
    /// Builds the connection string with the DB2 client's own builder, so values are quoted by that
    /// library.
    /// </summary>
    public class IBMDb2ConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var builder = new DB2ConnectionStringBuilder
            {
                Server = $@"{dbInfo.Server}:{dbInfo.Port}",
                Database = dbInfo.Database,
                UserID = dbInfo.User,
                Password = dbInfo.Password,
            };
            return builder.ConnectionString;
        }
    }

    /// <summary>
    /// Each entry pairs a DB2 type name with a core type and a DB2Type member. The numeric and
    /// boolean arguments are passed unchanged to DbDataTypeList.Add.
    /// </summary>
    public class Db2DataTypes : DbDataTypeList
    {
        public Db2DataTypes()
            : base(typeof(DB2Type))
        {
            Add("binary", CoreDbType.Binary, DB2Type.Binary, 255, true, 0, 0, null, true, false);
            Add("varbinary", CoreDbType.VarBinary, DB2Type.VarBinary, 32704, true, 0, 0, null, true, false);

            Add("bigint", CoreDbType.Int64, DB2Type.BigInt, 19, true, 0, 0, null, false, false);
            Add("integer", CoreDbType.Int32, DB2Type.Integer, 10, true, 0, 0, null, false, false);
            Add("smallint", CoreDbType.Int16, DB2Type.SmallInt, 5, true, 0, 0, null, false, false);

            Add("decimal", CoreDbType.Decimal, DB2Type.Decimal, 31, true, 0, 0, null, false, false);
            Add("numeric", CoreDbType.Decimal, DB2Type.Numeric, 31, true, 0, 0, null, false, false);
            Add("double", CoreDbType.Double, DB2Type.Double, 53, true, 0, 0, null, false, false);
            Add("real", CoreDbType.Single, DB2Type.Real, 24, true, 0, 0, null, false, false);

            Add("date", CoreDbType.Date, DB2Type.Date, 0, true, 0, 0, null, false, false);
            Add("time", CoreDbType.Time, DB2Type.Time, 0, true, 0, 0, null, false, false);
            Add("timestamp", CoreDbType.DateTime, DB2Type.Timestamp, 0, true, 0, 0, null, false, false);

            Add("char", CoreDbType.Char, DB2Type.Char, 254, true, 0, 0, null, true, false);
            // Several DB2 names map to the same core type: varchar and long varchar both map to
            // NVarChar, and the graphic and clob variants all map to NChar.
            Add("varchar", CoreDbType.NVarChar, DB2Type.VarChar, 32704, true, 0, 0, null, true, false);

            Add("long varchar", CoreDbType.NVarChar, DB2Type.LongVarChar, 32767, false, 0, 0, null, false, false);
            Add("graphic", CoreDbType.NChar, DB2Type.Graphic, 127, true, 0, 0, null, true, false);
            Add("vargraphic", CoreDbType.NChar, DB2Type.VarGraphic, 16336, true, 0, 0, null, false, false);
            Add("long vargraphic", CoreDbType.NChar, DB2Type.LongVarGraphic, 32767, false, 0, 0, null, false, false);

            Add("clob", CoreDbType.NChar, DB2Type.Clob, 2147483647, true, 0, 0, null, true, false);

            Add("Blob", CoreDbType.Binary, DB2Type.Blob, 2147483647, true, 0, 0, null, true, false);

            Add("dbclob", CoreDbType.NChar, DB2Type.DbClob, 1073741823, true, 0, 0, null, true, false);
        }
    }

    /// <summary>
    /// Registered as the "DB2" provider with IBM's DB2Factory. The attribute marks it as not
    /// supported on Linux.
    /// </summary>
    [DbProvider("DB2", DataProviderType.DB2, "DB2 - IBM",
         FactoryClassName = "IBM.Data.Db2.DB2Factory",
         FactoryLocationType = DbProviderFactoryLocationType.GAC,
         IsSupportedInLinux = false)]
    public class Db2IBMDbProviderDriver : DbProviderDriverBase
    {
        /// <summary>
        /// Hands the type list and the DB2 factory singleton to the base driver.
        /// </summary>
        public Db2IBMDbProviderDriver()
            : base(new Db2DataTypes(), DB2Factory.Instance)
        {
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new Db2IBMDbProvider(this);
        }

        /// <summary>
        /// Runs a bulk copy into options.TableName using the timeout from
        /// options.DbInfo.CommandTimeOut.
        /// </summary>
        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options)
        {
            try
            {
                // Converts the numeric CopyOptions value straight into DB2BulkCopyOptions flags.
                var bulkCopyOptions = (DB2BulkCopyOptions)Enum.ToObject(typeof(DB2BulkCopyOptions), options.CopyOptions);
                // The connection must be a DB2Connection. Any other type fails the cast, and that
                // failure is wrapped by the catch below.
                using (var bulkCopy = new DB2BulkCopy((DB2Connection)connection, bulkCopyOptions))
                {
                    bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;
                    bulkCopy.DestinationTableName = options.TableName;

                    // A supplied DataTable takes priority; the data reader is used only when none
                    // is supplied.
                    if (options.DataTable != null)
                    {
                        WriteWithDataTable(options, bulkCopy);
                    }
                    else
                    {
                        WriteWithDataReader(options, bulkCopy);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is wrapped, including the null-reader error raised below. The
                // wrapper carries an error context with the connection and whether it is a
                // repository connection.
                throw new DbProviderException(new DbProviderErrorContext(ex, connection, null, Provider.IsRepositoryConnection(connection))
                {
                    Message = string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message)
                });
            }
        }

        private static void WriteWithDataTable(BulkInsertOptions options, DB2BulkCopy bulkCopy)
        {
            foreach (BulkInsertConfigTableColumn item in options.ConfigColumns)
            {
                // Each configured column is mapped to a destination column with the same name.
                bulkCopy.ColumnMappings.Add(item.name, item.name);
            }

            bulkCopy.WriteToServer(options.DataTable);
        }

        private void WriteWithDataReader(BulkInsertOptions options, DB2BulkCopy bulkCopy)
        {
            using (var reader = GetDataReader(options))
            {
                // The reader comes from the base class's GetDataReader. A null reader is rejected
                // before any mapping is made, and the using statement accepts the null without
                // error.
                if (reader == null)
                {
                    throw new DbProviderException("Data reader is null");
                }

                // Maps each reader column by name, taken from the first field of its schema row,
                // to a destination column with the same name.
                foreach (DataRow row in reader.GetSchemaTable().Rows)
                {
                    bulkCopy.ColumnMappings.Add(row[0] as string, row[0] as string);
                }

                bulkCopy.WriteToServer(reader);
            }
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new IBMDb2ConnectionStringBuilder();
        }

        /// <summary>
        /// No entry in Db2DataTypes uses CoreDbType.Timestamp (timestamp maps to DateTime), so the
        /// DB2Type is set explicitly for that case. All other types keep the base parameter as
        /// created.
        /// </summary>
        public override DbParameter CreateParameter(string parameterName, CoreDbType type)
        {
            DB2Parameter param = (DB2Parameter)base.CreateParameter(parameterName, type);
            if (type == CoreDbType.Timestamp)
            {
                param.DB2Type = DB2Type.Timestamp;
            }

            return param;
        }
    }
}
#pragma warning restore 1591
