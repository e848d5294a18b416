/*
 * Applies new server database info for a tenant. It gets the tenant's host, saves the info to the
 * host's server database info file path, and raises a modified configuration event on the host.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public abstract class ServerDatabaseInfoModifiedConsumerBase: IConsumer<ServerDatabaseInfoQueueMessage>
{
    protected readonly IProvidesHost _tenantService;

    public ServerDatabaseInfoModifiedConsumerBase(IProvidesHost tenantServices)
    {
        _tenantService = tenantServices;
    }

    /// <summary>
    /// This constructor leaves _tenantService null. The base Consume needs it unless the early
    /// return below applies.
    /// </summary>
    public ServerDatabaseInfoModifiedConsumerBase()
    {
    }

    public virtual Task Consume(ConsumeContext<ServerDatabaseInfoQueueMessage> context)
    {
        // A monolith server that is not a cloud deployment skips the update entirely.
        if (JaldaLinContext.RunMonolithServer && !JaldaLinContext.IsCloudDeployment)
        {
            return Task.CompletedTask;
        }
        var host = _tenantService.GetHost(context.Message.TenantName);
        // The host must be a TransferServer, because the cast is what supplies the file path.
        host.Admin.SaveServerDatabaseInfo(((TransferServer)host).ServerDbInfoFilePath, context.Message.ServerDatabaseInfo);
        host.RaiseConfigInfoModified(ConfigInfoType.ServerDatabaseInfo, ConfigInfoAction.Modified);
        return Task.CompletedTask;
    }
}
