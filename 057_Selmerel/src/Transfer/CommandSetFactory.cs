/*
 * Picks the command-set class for a writer from the provider's SqlProvider type and passes the
 * writer, strategy and layout to it. The two-argument Create uses the strategy's layout. Most
 * provider types get CommandSetBase, some get their own subclasses, and an unlisted type raises a
 * TransferException naming the data provider.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class CommandSetFactory
    {
        public static CommandSetBase Create(DbWriterBase writer, DbWriteStrategyBase writeStrategy)
        {
            return Create(writer, writeStrategy, writeStrategy.Layout);
        }

        /// <summary>
        /// Two provider branches construct their set from the strategy alone and ignore the layout
        /// argument.
        /// </summary>
        public static CommandSetBase Create(DbWriterBase writer, DbWriteStrategyBase writeStrategy,
            DbLayout layout)
        {
            switch (writer.Options.DbInfo.GetProvider().SqlProvider)
            {
                case DataProviderType.MSAccess:
                    // For this provider type the choice needs a live check, which opens a
                    // connection while the set is being created. Without parameterized-query
                    // support the alternate set is used; otherwise the base set.
                    if (!AllowsParameterizedQueries(writer.Options.DbInfo))
                    {
                        return new CommandSetAccess(writer, writeStrategy, layout);
                    }
                    return new CommandSetBase(writer, writeStrategy, layout);

                case DataProviderType.Salesforce:
                    return new CommandSetSalesforce(writer, writeStrategy, layout);
                case DataProviderType.SalesforceRestV1:
                    return new CommandSetSalesforceRestV1(writer, writeStrategy, layout);
                case DataProviderType.SalesforceLegacy:
                    return new CommandSetSalesforceLegacy(writer, writeStrategy, layout);
                case DataProviderType.Excel:
                    return new CommandSetAccess(writer, writeStrategy, layout);
                case DataProviderType.DynamicsCrm:
                    return new CommandSetDynamics(writer, writeStrategy);
                case DataProviderType.Teradata:
                    return new CommandSetTeradata(writer, writeStrategy, layout);
                case DataProviderType.GoogleBigQuery:
                    return new CommandSetBigQuery(writer, writeStrategy);

                case DataProviderType.Generic:
                case DataProviderType.Hyper:
                case DataProviderType.Oracle:
                case DataProviderType.DB2:
                case DataProviderType.InfoormixDB:
                case DataProviderType.MySql:
                case DataProviderType.ODBC:
                case DataProviderType.Oledb:
                case DataProviderType.PostgreSql:
                case DataProviderType.SqlServer:
                case DataProviderType.AzureSynapse:
                case DataProviderType.Redshift:
                case DataProviderType.ApacheHiveQL:
                case DataProviderType.ApacheHive2QL:
                case DataProviderType.ApacheHiveSpark:
                case DataProviderType.FileDelimited:
                case DataProviderType.FileExcel:
                case DataProviderType.Fixrr:
                case DataProviderType.Json:
                case DataProviderType.Snowflake:
                case DataProviderType.Xml:
                    // These providers use the layout argument.
                    return new CommandSetBase(writer, writeStrategy, layout);

                default:
                    throw new TransferException(string.Format(
                        Localizable.Messages.DataProviderP0IsNotSupported.Text,
                        writer.Options.DbInfo.DataProvider));
            }
        }

        /// <summary>
        /// Opens a connection, disposed when the block ends, and reads from the driver attributes
        /// whether parameterized queries are supported. The cast expects an OdbcDbProviderBase and
        /// throws InvalidCastException for any other provider.
        /// </summary>
        public static bool AllowsParameterizedQueries(DatabaseInfo dbInfo)
        {
            using (var cn = dbInfo.CreateAndOpenConnection())
            {
                var odbcDbProviderBase = (OdbcDbProviderBase)dbInfo.GetProvider();
                return odbcDbProviderBase.GetDriverAttributes(dbInfo, cn).SupportsParameterizedQuery;
            }
        }
    }
}
