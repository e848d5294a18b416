/*
 * Answers a preview data request. The tenant host is resolved, the job service fetches the preview
 * data, and the result is returned to the requester together with the host's name.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Entities;
using MassTransit;
using Newtonsoft.Json;

namespace Selmerel.WorkerServer.Services;

public class PreviewJobDataRequestConsumer(
    IJobService jobService, 
    IProvidesHost tenantService
) : IConsumer<PreviewDataRequestQueueMessage>
{
    public Task Consume(ConsumeContext<PreviewDataRequestQueueMessage> context)
    {
        var host = tenantService.GetHost(context.Message.TenantName);

        var response = jobService.GetPreviewData(context.Message.PreviewDataRequest, host);

        var data = JsonConvert.SerializeObject(response.Result);

        context.Respond(new PreviewJobDataResponseQueueMessage(response.Result, host.Name));

        return Task.CompletedTask;
    }
}
