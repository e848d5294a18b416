/*
 * Preview job operations, each run against a supplied server component host. A job is started,
 * returning a long; its preview data and monitoring info can be read; and it can be terminated or
 * disposed by process ID, with termination also taking user info.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework.Services
{
    public interface IJobService
    {
        Response<long> StartPreviewJob(Job job, IServerComponentHost host);
        Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo, IServerComponentHost host);
        Response<JobMonitoringInfoBase> GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo, IServerComponentHost host);
        Response<long> TerminatePreviewProcess(long processId, UserInfo userInfo, IServerComponentHost host);
        Response<long> DisposePreviewProcess(long processId, IServerComponentHost host);
    }
}
