/*
 * Handles a queued database-info message by putting the multitenant schema on the received
 * database info, setting it as the process-wide tenant database config, and then trying to persist
 * that config.
 */
using Selmerel.ApiFramework.Consumers;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using System.Threading.Tasks;

namespace Selmerel.MultitenantLandlordService;

public class ServerDatabaseInfoModifiedMultiLandlordConsumer : ServerDatabaseInfoModifiedConsumerBase
{
    public override Task Consume(ConsumeContext<ServerDatabaseInfoQueueMessage> context)
    {
        DatabaseInfo dbInfo = context.Message.ServerDatabaseInfo;
        // The chained assignment gives Schema and TableSchema the same multitenant schema,
        // whatever the message carried.
        dbInfo.Schema = dbInfo.TableSchema = MultiTenancyConstants.StrMultiTenantDbSchema;
        JaldaLinContext.MultitenantConfig = new Selmerel.Core.Multitenancy.MultitenantConfig { TenantDbInfo = dbInfo };

        // A CPException from saving is caught and ignored, so the in-memory config stays set and
        // the message still completes.
        try 
        {
            MultitenantConfigPersister.SaveMultitenantConfig(JaldaLinContext.MultitenantConfig);
        }
        catch (CPException)
        {
        }

        return Task.CompletedTask;
    }
}
