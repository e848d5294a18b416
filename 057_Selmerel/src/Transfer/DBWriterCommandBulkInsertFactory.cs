/*
 * Chooses the write command for a command set from the provider type of its database info,
 * constructing each command with the same command set. Every listed provider type maps to a fixed
 * DbWriterCommandBase subclass. PostgreSql is the one case that also inspects the layout: it picks
 * a temp-table insert command when any field has the PgGeography type. Provider types with no case
 * fall through to the DataTable-based table writer command.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Factory is used to create the classes which create the commands to do the write operation.
    /// </summary>
    internal class DBWriterCommandBulkInsertFactory
    {
        /// <summary>
        /// Creates and returns the CommandExecuter object (required for using WriterWrite)
        /// </summary>
        /// <param name="commandSet">A reference to the CommandSet containing this command.</param>
        /// <returns>An object which inherits from CommandExecuterBase with the ability to write to specified destination.</returns>
        public static DbWriterCommandBase Create(CommandSetBase commandSet)
        {
            // The provider is resolved through the options' DbInfo on every call, and only its
            // ProviderType is read here.
            var provider = commandSet.Options.DbInfo.GetProvider();

            // ODBC, SqlServer, OracleCustom and Teradata share the DataReader-based command. Each
            // other listed type gets its own class.
            switch (provider.ProviderType)
            {
                case DataProviderType.ODBC:
                    return new DbWriterCommandBulkLoadWithTableWriterDataReader(commandSet);
                case DataProviderType.Oledb:
                    return new DBWriterCommandBulkInsertAccess(commandSet);
                case DataProviderType.MySql:
                    return new DbWriterCommandBulkLoadMySql(commandSet);
                case DataProviderType.Netezza:
                    return new DBWriterCommandBulkInsertNetezza(commandSet);
                case DataProviderType.PostgreSql:
                    {
                        // Fields are cast to DbLayoutField, so a field of any other type makes
                        // Cast throw InvalidCastException. Example: a layout with ten columns, one
                        // of them PgGeography, sends the whole write to the temp-table command.
                        var containsGeographyType = commandSet.Layout.Fields.Cast<DbLayoutField>().Any(item => item.CoreDbType == CoreDbType.PgGeography);
                        if (containsGeographyType)
                        {
                            return new DbWriterCommandInsertWithTempTablePostgreSql(commandSet);
                        }

                        // With no geography field, the plain PostgreSQL bulk load command is used.
                        return new DbWriterCommandBulkLoadPostgreSql(commandSet);
                    }
                case DataProviderType.Redshift:
                    return new DbWriterCommandBulkLoadRedshift(commandSet);
                case DataProviderType.Snowflake:
                    return new DbWriterCommandBulkLoadSnowflake(commandSet);
                case DataProviderType.Vertica:
                    return new DbWriterCommandBulkLoadVertica(commandSet);
                case DataProviderType.SqlServer:
                    return new DbWriterCommandBulkLoadWithTableWriterDataReader(commandSet);
                case DataProviderType.OracleCustom:
                    return new DbWriterCommandBulkLoadWithTableWriterDataReader(commandSet);
                case DataProviderType.SapHana:
                    return new DBWriterCommandBulkInsertSapHana(commandSet);
                case DataProviderType.SapSqlAnywhere:
                    return new DBWriterCommandBulkInsertSqlAnywhere(commandSet);
                case DataProviderType.MariaDb:
                    return new DBWriterCommandBulkInsertMariaDb(commandSet);
                case DataProviderType.AmazonAuroraMySql:
                    return new DbWriterCommandBulkLoadAuroraMySql(commandSet);
                // Aurora PostgreSQL skips the geography check made for PostgreSql above and always
                // gets its own bulk load command.
                case DataProviderType.AmazonAuroraPostgreSql:
                    return new DbWriterCommandBulkLoadAuroraPostgreSql(commandSet);
                case DataProviderType.Teradata:
                    return new DbWriterCommandBulkLoadWithTableWriterDataReader(commandSet);
                case DataProviderType.AzureSynapse:
                    return new DbWriterCommandBulkLoadAzureSynapse(commandSet);
                // Any DataProviderType value without a case, including values added to the enum,
                // gets the DataTable-based command instead of an exception.
                default:
                    return new DbWriterCommandBulkLoadWithTableWriterDataTable(commandSet);
            }
        }

    }
}
