/*
 * Declares the OData driver, which is loaded from the module folder and is not remotable, with the
 * OData type list and factory.
 */
using Selmerel.Core;
using System.Data.Common;
using Selmerel.OData.Ado;
using Selmerel.Packaging;

namespace Selmerel.Database;

[DbProvider(
    FactoryName: "OData",
    DataProviderType: DataProviderType.OData,
    DisplayName: "OData",
    FactoryLocationType = DbProviderFactoryLocationType.ModuleFolder,
    IsRemotable = false)]
public class ODataDbProviderDriver : DbProviderDriverBase
{
    public ODataDbProviderDriver() : base(ODataDataTypeSchema.DataTypes, ODataDbProviderFactory.Instance)
    {
    }

    /// <summary>
    /// Hands callers a plain ODataConnectionStringBuilder for editing keys directly.
    /// CreateConnectionStringBuilderEx instead returns the builder that fills this same type from a
    /// DatabaseInfo.
    /// </summary>
    public override DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
        return new ODataConnectionStringBuilder();
    }

    protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
    {			
        return new ODataDbConnectionStringBuilder();
    }

    protected override IDbProvider CreateProviderImp()
    {
        return new ODataDbProvider(this);
    }
}
