/*
 * Declares the ADM provider driver, which is loaded from the module folder and is not remotable.
 * It pairs the ADM type list and factory with the ADM connection string builder and provider.
 */
using System.Data.Common;
using Adm.Ado.Net;
using Selmerel.Core;
using Selmerel.Packaging;

namespace Selmerel.Database;

[DbProvider(
	FactoryName: "Adm",
	DataProviderType: DataProviderType.Adm,
	DisplayName: "ADM",
	FactoryLocationType = DbProviderFactoryLocationType.ModuleFolder,
	IsRemotable = false)]
public class DbProviderDriverADM : DbProviderDriverBase
{
	public DbProviderDriverADM() : base(LoadTypes(), AdmDbProviderFactory.Instance)
	{
	}

	private static DbDataTypeList LoadTypes()
	{
		return AdmDataTypeSchema.DataTypes;
	}

	protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
	{
		return new AdmDbConnectionStringBuilder();
	}

	protected override IDbProvider CreateProviderImp()
	{
		return new AdmDbProvider(this);
	}	
}
