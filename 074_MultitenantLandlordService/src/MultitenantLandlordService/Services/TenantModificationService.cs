/*
 * Publishes tenant change messages through the injected MassTransit IPublishEndpoint. Additions
 * and deletions use the same TenantInfoQueueMessage type, with either Added or Deleted set to
 * true.
 */
using MassTransit;
using Selmerel.DataContracts;


namespace MultitenantLandlordService.Services;

public class TenantModificationService
{
    private readonly IPublishEndpoint _publishEndpoint;

    public TenantModificationService(IPublishEndpoint publishEndpoint)
    {
        _publishEndpoint = publishEndpoint;
    }

    public async Task TenantAdded(TenantInfo tenantInfo)
    {
        var tenantInfoAddQueueMessage = new TenantInfoQueueMessage()
        {
            TenantInfo = tenantInfo,
            Added = true,
        };

        await _publishEndpoint.Publish(tenantInfoAddQueueMessage);
    }

    /// <summary>
    /// Only the Deleted flag is set, so consumers can tell this message apart from an addition.
    /// </summary>
    public async Task TenantDelete(TenantInfo tenantInfo)
    {
        var tenantInfoDeleteQueueMessage = new TenantInfoQueueMessage()
        {
            TenantInfo = tenantInfo,
            Deleted = true,
        };

        await _publishEndpoint.Publish(tenantInfoDeleteQueueMessage);
    }
}
