/*
 * Chooses the trigger generator for the database engine reported by the options' provider and
 * passes it the same options; unsupported engines raise a DbProviderException naming the data
 * provider.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public class TriggerGeneratorFactory2
{
    public static CdcTriggerGenerator Create(CdcTriggerOptions2 options)
    {
        // The switch reads the provider's SqlProvider, while the error message describes
        // DbInfo.DataProvider.
        switch (options.DbInfo.GetProvider().SqlProvider)
        {
            case DataProviderType.SqlServer:
                return new TriggerGeneratorSql(options);

            case DataProviderType.DB2:
                return new TriggerGeneratorDb2(options);

            case DataProviderType.MySql:
                return new TriggerGeneratorMySql(options);

            case DataProviderType.Oracle:
                return new TriggerGeneratorOracle(options);

            case DataProviderType.PostgreSql:
                return new TriggerGeneratorPostgreSql(options);

            // Azure SQL gets its own class, which adds nothing to TriggerGeneratorSql.
            case DataProviderType.AzureSql:
                return new TriggerGeneratorAzureSqlServer(options);

            default:
                throw new DbProviderException(string.Format(
                    Messages.DatabaseP0IsNotSupportedForTriggerBasedCDC.Text,
                    EnumProcessor.GetDescription(options.DbInfo.DataProvider)));
        }
    }
}
