/*
 * Declares the Dynamics CRM driver, which is loaded from the module folder and is not remotable,
 * with the library's ready-made type list and factory. Bulk copy is handed to a DynBulkLoader
 * built over the given connection and options.
 */
using DynamicsCrm.Ado.Net;
using Selmerel.Core;
using Selmerel.Packaging;
using System.Data;

namespace Selmerel.Database
{    
    [DbProvider(FactoryName: "DynamicsCrm", DataProviderType: DataProviderType.DynamicsCrm, DisplayName: "Dynamics CRM", FactoryLocationType = DbProviderFactoryLocationType.ModuleFolder, IsRemotable = false)]
    public class DynCrmDbProviderDriver : DbProviderDriverBase
    {
        public DynCrmDbProviderDriver() : base(DynDataTypeSchema.DataTypes, DynDbProviderFactory.Instance)
        {
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new DynDbConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new DynCrmDbProvider(this);
        }

        public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
        {
            try
            {
                var dynConnection = connection as DynConnection;
                var dynUpsertManager = new DynBulkLoader(dynConnection, options, false);
                dynUpsertManager.Execute(options.itemCount);
            }
            catch (DynException ex)
            {
                // Only a DynException is converted, keeping its message and the original as the
                // inner exception. Other exceptions pass through unchanged.
                throw new DbProviderException(ex.Message, ex);
            }
        }
    }
}
