/*
 * Base server component for job managers: a running count and NonAiRunningCount, plus start,
 * terminate and monitoring calls that return Response wrappers.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IJobManagerBase : IServerComponent
    {
        int RunningCount { get; }
        int NonAiRunningCount { get; }
        Response<long> StartJob(Job job, UserInfo userInfo);
        Response<long> TerminateProcess(long processId, UserInfo userInfo);
        Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo);
    }
}
