/*
 * Registers a Microsoft Access driver that works through ODBC. The attribute names the installed
 * OdbcFactory, and the constructor supplies the Access type mappings, the ODBC type enum and the
 * factory instance. The two overrides create the Access-specific connection-string builder and
 * provider.
 */
using System.Data.Odbc;
using Selmerel.Core;

namespace Selmerel.Database;

[Selmerel.Packaging.DbProvider("MSAccess", DataProviderType.MSAccess, "Microsoft Access", 
    FactoryLocationType = DbProviderFactoryLocationType.Installed, 
    FactoryClassName = "System.Data.Odbc.OdbcFactory")]
public class AccessDbProviderDriver : OdbcDbProviderDriverBase
{
	public AccessDbProviderDriver()
		: base(
			new AccessDbTypes(), 
			typeof(OdbcType), 
			System.Data.Odbc.OdbcFactory.Instance)
	{
	}

	protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
	{
		return new AccessConnectionStringBuilder();
	}
	
	protected override IDbProvider CreateProviderImp()
	{
		return new AccessDbProvider(this);
	}
}
