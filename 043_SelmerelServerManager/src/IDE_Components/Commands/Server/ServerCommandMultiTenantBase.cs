/*
 * Base for multitenant server commands, giving them the current server proxy and two helpers that
 * store tenant database settings. Each helper reads the whole multitenant config from one server,
 * replaces only TenantDbInfo and writes the config back, so other config fields keep the values
 * that were read.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.ServerManager.IDE_Components.Commands.Server
{
    abstract class ServerCommandMultiTenantBase : ServerCommandRepositoryBase
    {
        /// <summary>
        /// Read anew on each access, so it follows whichever server is current at call time.
        /// </summary>
        protected ITransferServerProxy _Server => JaldaLinContext.Client.Servers.Current;
        protected static void SaveTenantDbInfoToLandLordServer(DatabaseInfo dbInfo)
        {
            var landLordServerClient = new ClientForMultitenantLandlordServer(UserOptions.Instance.MultitenantLandlordServerConnection?.URI);
            var multitenantConfig = landLordServerClient.GetMultiTenantConfig();

            multitenantConfig.TenantDbInfo = dbInfo;
            landLordServerClient.SetMultiTenantConfig(multitenantConfig);

        }

        protected static void SaveTenantDbInfoToTransferServer(DatabaseInfo dbInfo)
        {
            var client2 = new TransferRestServerClient(JaldaLinContext.Client.Servers.Current.ServerUri);
            var multitenantConfig = client2.GetMultiTenantConfig();

            multitenantConfig.TenantDbInfo = dbInfo;
            client2.SetMultiTenantConfig(multitenantConfig);
        }
    }
}
