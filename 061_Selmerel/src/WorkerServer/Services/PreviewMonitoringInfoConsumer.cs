/*
 * Answers a preview monitoring request by asking the job service for the preview job's monitoring
 * info on the tenant host and replying with it.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using MassTransit;

namespace Selmerel.WorkerServer.Services;

public class PreviewMonitoringInfoConsumer : IConsumer<MonitoringRequestInfoQueueMessage>
{
    private readonly IJobService _jobService;
    private readonly IProvidesHost _tenantService;

    public PreviewMonitoringInfoConsumer(
        IJobService jobService,
        IProvidesHost tenantService
    )
    {
        _jobService = jobService;
        _tenantService = tenantService;
    }

    public Task Consume(ConsumeContext<MonitoringRequestInfoQueueMessage> context)
    {
        var host = _tenantService.GetHost(context.Message.TenantName);

        var queue = context.ReceiveContext.InputAddress;
        Console.WriteLine("MonitorinInfo Message received on: " + queue);

        var result = _jobService.GetPreviewJobMonitoringInfo(context.Message.MonitoringRequestInfo, host);

        // The result is cast to DataflowMonitoringInfo before replying; any other type throws
        // InvalidCastException and faults the message.
        context.Respond((DataflowMonitoringInfo)result.Result);

        return Task.CompletedTask;
    }
}
