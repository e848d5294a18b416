using Selmerel.Core;

namespace Selmerel.Database
{
    /// <summary>
    /// DB2 provider for the DataDirect DB2 driver (the "DB2 - Legacy" provider type); the DB2 SQL,
    /// schema queries and key lookup come from <see cref="Db2DbProvider"/>.
    /// </summary>
    public class Db2DbProviderDDTek : Db2DbProvider
    {
        public Db2DbProviderDDTek(IDbProviderDriver driver) : base(driver)
        {
            _ProviderType = DataProviderType.DB2;
        }
    }
}
