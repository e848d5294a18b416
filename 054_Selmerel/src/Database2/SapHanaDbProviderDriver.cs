/*
 * Bulk-inserts into SAP HANA with HanaBulkCopy. ExecuteBulkCopyCommand configures the copier from
 * the options (timeout, destination table, batch size and copy flags). WriteFromDataReader then
 * maps every source column by position to a destination column of the same name and streams the
 * reader to the server. Failures are wrapped in a DbProviderException. Parameters created for Time
 * values are retyped for HANA.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Database.Drivers;
using Selmerel.Localization;
using Selmerel.Packaging;
using Sap.Data.Hana;

namespace Selmerel.Database2
{
    [DbProvider("SapHana", DataProviderType.SapHana, "SAP Hana", IsSupportedInLinux = false)]
    public class SapHanaDbProviderDriver : DbProviderDriverBase
    {
        public SapHanaDbProviderDriver()
            : base(new SapHanaDataTypes(), HanaFactory.Instance)
        {
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SapHanaDbProvider(this);
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SapHanaConnectionStringBuilder();
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction,
            BulkInsertOptions options)
        {
            try
            {
                // The numeric CopyOptions value is reinterpreted as HanaBulkCopyOptions flags.
                // Enum.ToObject does not validate, so undefined bits pass through unchanged.
                var sapOptions = (HanaBulkCopyOptions)Enum.ToObject(typeof(HanaBulkCopyOptions), options.CopyOptions);
                using (var adapter = new HanaBulkCopy((HanaConnection)connection, sapOptions, (HanaTransaction)transaction))
                {
                    adapter.BulkCopyTimeout = options.DbInfo.CommandTimeOut;
                    adapter.DestinationTableName = options.TableName;
                    adapter.BatchSize = options.itemCount;
                    WriteFromDataReader(options, adapter);
                    adapter.Close();
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);
            }
        }

        protected void WriteFromDataReader(BulkInsertOptions options, HanaBulkCopy bulkCopy)
        {
            using (var rdr = GetDataReader(options))
            {
                var ordinal = 0;
                foreach (DataRow schemaRow in rdr.GetSchemaTable().Rows)
                {
                    // The first schema-table column holds the column name. A blank name aborts
                    // before any row is sent.
                    if (string.IsNullOrWhiteSpace(schemaRow[0] as string))
                    {
                        throw new CPException(Localizable.Messages.ColumnNameWasEmtpy.Text);
                    }
                    bulkCopy.ColumnMappings.Add(ordinal++, (string)schemaRow[0]);
                }

                bulkCopy.WriteToServer(rdr);
            }
        }

        public override DbParameter CreateParameter(string parameterName, CoreDbType type)
        {
            var param = (HanaParameter)base.CreateParameter(parameterName, type);

            // Time parameters are sent with the HANA TimeStamp type instead of the default
            // mapping.
            if (type == CoreDbType.Time)
            {
                param.HanaDbType = HanaDbType.TimeStamp;
            }

            return param;
        }
    }
}
