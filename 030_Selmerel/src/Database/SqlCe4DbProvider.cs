/*
 * Matches the Compact Edition provider except for the display name and the SqlServerCe4 provider
 * type it reports.
 */
using Selmerel.Core;
using System.Data.Common;
using Selmerel.Localization;

namespace Selmerel.Database
{
    public class SqlCe4DbProvider : SqlCeDbProvider
    {
        public SqlCe4DbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            Name = "SQL Server Compact Edition 4.0";
            _ProviderType = DataProviderType.SqlServerCe4;
        }
    }
}
