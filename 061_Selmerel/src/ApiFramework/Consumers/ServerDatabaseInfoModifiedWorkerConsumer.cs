/*
 * Replaces the base handling. Instead of updating one tenant's host, it makes the received
 * database info the process-wide tenant database config and then tries to persist that config.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.MultitenantLandlordService;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public class ServerDatabaseInfoModifiedWorkerConsumer: ServerDatabaseInfoModifiedConsumerBase
{
    public ServerDatabaseInfoModifiedWorkerConsumer(IProvidesHost tenantServices) : base(tenantServices)
    {
    }

    public override Task Consume(ConsumeContext<ServerDatabaseInfoQueueMessage> context)
    {
        var serverDatabaseInfo = context.Message.ServerDatabaseInfo;

        // Both schema fields are set to the multitenant schema constant, replacing whatever the
        // message carried.
        serverDatabaseInfo.Schema = serverDatabaseInfo.TableSchema = MultiTenancyConstants.StrMultiTenantDbSchema;

        JaldaLinContext.MultitenantConfig = new MultitenantConfig
        {
            TenantDbInfo = serverDatabaseInfo
        };

        try
        {
            // A CPException from saving is ignored, so the in-memory config stays in effect even
            // when it was not persisted.
            MultitenantConfigPersister.SaveMultitenantConfig(JaldaLinContext.MultitenantConfig);
        }
        catch (CPException)
        {
            // skip saving config
        }
        
        return Task.CompletedTask;
    }
}
