/*
 * Reuses the PostgreSQL connection control unchanged and sets its provider type to Amazon Aurora
 * PostgreSQL.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls;

public class AuroraPostgreSqlConnectionControlWPF : PostgreSqlConnectionControlWPF
{
  public AuroraPostgreSqlConnectionControlWPF()
    : base()
  {
    ProviderType = DataProviderType.AmazonAuroraPostgreSql;
  }
}
