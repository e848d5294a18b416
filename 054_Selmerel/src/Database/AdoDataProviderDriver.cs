/*
 * Registers an ODBC-backed ADO provider under the key "ADONET", marked inactive. It pairs the
 * AdoDataDataTypes list with the OdbcFactory singleton, builds connection strings with
 * AccessConnectionStringBuilderOleDb and creates AdoDataProvider instances bound to this driver.
 */
using System.Data.Common;
using System.Data.Odbc;
using Selmerel.Core;

using Selmerel.Packaging;

namespace Selmerel.Database
{
    [Selmerel.Packaging.DbProvider("ADONET", DataProviderType.Ado, "ADO Provider",
    FactoryLocationType = DbProviderFactoryLocationType.Default,
    IsActive = false)]
    public class AdoDataProviderDriver :
        DbProviderDriverBase
    {
        public AdoDataProviderDriver()
            : base(new AdoDataDataTypes(), OdbcFactory.Instance)
        { }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new AccessConnectionStringBuilderOleDb();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new AdoDataProvider(this);
        }
    }
}
