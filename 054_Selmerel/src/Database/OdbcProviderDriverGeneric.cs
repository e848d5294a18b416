/*
 * Registers the generic ODBC driver with OdbcDataTypes and OdbcFactory.Instance, and the protected
 * constructor lets subclasses substitute their own type table while keeping the same factory.
 */
using System.Data.Odbc;
using Selmerel.Core;
using Selmerel.Packaging;

namespace Selmerel.Database;

[DbProvider("ODBC", DataProviderType.ODBC, "ODBC", FactoryLocationType = DbProviderFactoryLocationType.System, FactoryClassName = "System.Data.Odbc.OdbcFactory")]
public class OdbcProviderDriverGeneric : OdbcDbProviderDriverBase
{
	public OdbcProviderDriverGeneric()
		: base(new OdbcDataTypes(), OdbcFactory.Instance)
	{
	}

	protected OdbcProviderDriverGeneric(DbDataTypeList types)
		: base(types, OdbcFactory.Instance)
	{
	}

	/// <summary>
	/// These overrides return the same objects the base class already creates.
	/// </summary>
	protected override IDbProvider CreateProviderImp()
	{
		return new OdbcDbProviderGeneric(this);
	}

	protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
	{
		return new GenericOdbcConnectionStringBuilder();
	}
}
