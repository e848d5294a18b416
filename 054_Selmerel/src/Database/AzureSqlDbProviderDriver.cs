/*
 * Specializes the Microsoft SQL client driver for Azure SQL by supplying the Azure connection
 * string builder and provider, SqlParameter creation and a SqlBulkCopy-based bulk insert. The bulk
 * insert streams rows from GetDataReader into the destination table and wraps any failure in a
 * DbProviderException.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;

using Selmerel.Database.Drivers;

using Selmerel.Localization;

using Selmerel.Oql;

using Selmerel.Packaging;

using CoreDbType = Selmerel.Core.CoreDbType;

using Microsoft.Data.SqlClient;

namespace Selmerel.Database
{
    [Selmerel.Packaging.DbProvider("AzureSql", DataProviderType.AzureSql, "Azure SQL Server",
        FactoryLocationType = DbProviderFactoryLocationType.Default,
        FactoryClassName = "Microsoft.Data.SqlClient.SqlClientFactory")]
    public class AzureSqlDbProviderDriver : SqlDbProviderDriverMicrosoft
    {
        public AzureSqlDbProviderDriver()
        {
        }

        public AzureSqlDbProviderDriver(DbDataTypeList types)
            : base(types)
        {
        }

        /// <summary>
        /// Pairs a caller-supplied factory with a new SqlServerDataTypes list.
        /// </summary>
        protected AzureSqlDbProviderDriver(DbProviderFactory factory)
            : base(new SqlServerDataTypes(), factory)
        {   
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, 
            BulkInsertOptions options)
        {
            try
            {
                // CopyOptions holds the numeric value of the SqlBulkCopyOptions flags, and
                // Enum.ToObject turns it back into the flag set, combined bits included.
                var bulkCopyOptions = (SqlBulkCopyOptions)Enum.ToObject(typeof(SqlBulkCopyOptions), options.CopyOptions);

                // The casts require Microsoft.Data.SqlClient connection and transaction objects.
                // Any other type throws InvalidCastException, which the catch below wraps.
                using (var bulkCopy = new SqlBulkCopy((SqlConnection)connection, bulkCopyOptions,
                           (SqlTransaction)transaction))
                {
                    bulkCopy.BulkCopyTimeout = options.DbInfo.CommandTimeOut;
                    // Each batch sent to the server holds options.itemCount rows.
                    bulkCopy.BatchSize = options.itemCount;

                    using (var reader = GetDataReader(options))
                    {
                        var x = 0;
                        var schemaTable = reader.GetSchemaTable();
                        // Column 0 of a schema table row is the column name. Reader column 0
                        // therefore maps to the destination column with the first name, column 1
                        // to the second, and so on.
                        foreach (DataRow dataRow in schemaTable.Rows)
                        {
                            var table = dataRow[0] as string;
                            bulkCopy.ColumnMappings.Add(x++, table);
                        }

                        bulkCopy.DestinationTableName = options.TableName;
                        bulkCopy.EnableStreaming = true;
                        bulkCopy.WriteToServer(reader);
                    }

                }
            }
            catch (Exception exception)
            {
                // The message names the destination table and the original error, and the context
                // records whether this is the repository connection.
                var context = new DbProviderErrorContext(exception, connection: connection,
                    isrepository: Provider.IsRepositoryConnection(connection))
                {
                    Message = string.Format(Localizable.Messages.ErrorExecutingBulkInsertIntoTableP0_P1.Text,
                        options.TableName, exception.Message)
                };

                throw new DbProviderException(context);
            }
        }

        public override DbParameter CreateParameter(string parameterName, CoreDbType type)
        {
            // The cast to SqlDbType needs the type list to store SqlDbType values as
            // ProviderEnumValue for each core type. The parameter is always a nullable input
            // parameter.
            var parameter = new SqlParameter(parameterName, (SqlDbType)DataTypePrcessor[type].ProviderEnumValue)
            {
                IsNullable = true,
                SourceColumnNullMapping = true,
                Direction = ParameterDirection.Input
            };

            return parameter;
        }

        public override IDataParameter CreateImageParameter(string parameterName, int size)
        {
            var imageParameter = new SqlParameter(parameterName, SqlDbType.Image, size);
            return imageParameter;
        }

        public override IDataParameter CreateParameter(string parameterName, object objValue)
        {
            // Without an explicit type, SqlParameter infers the SqlDbType from objValue.
            var objValueTyped = new SqlParameter(parameterName, objValue);
            return objValueTyped;
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new AzureSqlConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new AzureSqlDbProvider(this);
        }
    }
}
