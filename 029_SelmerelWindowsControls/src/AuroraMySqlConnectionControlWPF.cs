/*
 * Reuses the MySQL connection control unchanged and sets its provider type to Amazon Aurora MySQL.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls;

public class AuroraMySqlConnectionControlWPF : MySqlConnectionControlWPF
{
  public AuroraMySqlConnectionControlWPF()
    : base()
  {
    ProviderType = DataProviderType.AmazonAuroraMySql;
  }
}
