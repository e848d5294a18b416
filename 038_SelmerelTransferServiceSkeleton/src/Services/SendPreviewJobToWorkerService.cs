/*
 * Implements IJobService for previews by splitting the work. Starting a preview is a MassTransit
 * request that blocks until a worker replies. Terminate and dispose requests are published on the
 * shared bus. Monitoring goes to a locally created JobService, and preview data is read directly
 * with PreviewDataReader. Every method catches AggregateException, reports each inner exception to
 * the host as an error event tagged with this class name, and then rethrows.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferServiceSkeleton.Services;

public class SendPreviewJobToWorkerService : IJobService
{
    private MassTransit.IRequestClient<StartPreviewJobQueueMessage> _requestClientJob;
    private readonly IJobService _jobService;
    
    public SendPreviewJobToWorkerService(MassTransit.IRequestClient<StartPreviewJobQueueMessage> requestClientJob)
    {
        _requestClientJob = requestClientJob;
        // This JobService is used only for monitoring info.
        _jobService = new JobService();
    }
    
    public Response<long> StartPreviewJob(Transfer.Server.Job job, IServerComponentHost host)
    {
        try
        {
            var startPreviewQueueMessage = StartPreviewMessageBuilder.BuildStartPreviewQueueMessage(job, host);

            // Reading .Result blocks until the worker replies. A fault or timeout surfaces as an
            // AggregateException, which the catch below reports.
            MassTransit.Response<PreviewJobResponseMessage> response = _requestClientJob.GetResponse<PreviewJobResponseMessage>(startPreviewQueueMessage).Result;
            // This logs the process id of the worker that took the job.
            Console.WriteLine($"Preview started on: {response.Host.ProcessId}");

            return new Response<long>
            {
                Result = response.Message.Value,
            };
        }
        catch (AggregateException e)
        {
            RaiseAggregateException(host, e);
            // A bare throw rethrows the original exception with its stack trace, after the host
            // has been notified.
            throw;
        }
    }
    
    private static void RaiseAggregateException (IServerComponentHost host, AggregateException e)
    {
        // Inner exceptions are reported one by one, so each gets its own error event.
        foreach (Exception ex in e.InnerExceptions)
        {
            host.RaiseErrorEvent(new ErrorInfo(ex), "SendPreviewJobToWorkerService");
        }
    }

    public Response<JobMonitoringInfoBase> GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo, IServerComponentHost host)
    {
        try
        {
            return _jobService.GetPreviewJobMonitoringInfo(requestInfo, host);
        }
        catch (AggregateException e)
        {
            RaiseAggregateException(host, e);
            throw;
        }
    }
    
    public Response<long> TerminatePreviewProcess(long processId, UserInfo userInfo, IServerComponentHost host)
    {
        try
        {
            TerminatePreviewQueueMessage message = new(processId, host.Name);
            // The Task returned by Publish is not awaited. The result comes from the message's own
            // Value, not from any reply.
            JaldaLinContext.MassTransitBus.Publish(message);

            return new Response<long>
            {
                Result = message.Value,
            };
        }
        catch (AggregateException e)
        {
            RaiseAggregateException(host, e);
            throw;
        }
    }
    
    public Response<long> DisposePreviewProcess(long processId, IServerComponentHost host)
    {
        try
        {
            PreviewJobDisposeMessage message = new(processId, host.Name);
            JaldaLinContext.MassTransitBus.Publish(message);

            return new Response<long>
            {
                Result = message.Value,
            };
        }
        catch (AggregateException e)
        {
            RaiseAggregateException(host, e);
            throw;
        }
    }

    public Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo, IServerComponentHost host)
    {
        try
        {
            PreviewDataReader reader = new(host, requestInfo.ProcessId);
            // Column options come from the preview's monitoring metadata, and the rows come from
            // the data request.
            PreviewJobInfo metadata = reader.GetPreviewMonitoringInfo(requestInfo.ProcessId);
            AObject data = reader.GetData(requestInfo);

            var response = new Response<PreviewResponse>
            {
                Result = new PreviewResponse
                {
                    ColumnOptions = metadata.PreviewColumnOptions,
                    RecordsWithErrors = data.rows.Count(r => r.HasErrors),
                    Data = data,
                    MoreRecords = false,
                }
            };

            return response;
        }
        catch (AggregateException e)
        {
            RaiseAggregateException(host, e);
            throw;
        }
    }
}
