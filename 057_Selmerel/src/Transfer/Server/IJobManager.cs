/*
 * Job manager contract extending the base with a queued count, a status change event, queries
 * keyed by a long process id, start, stop, resume, rerun and priority changes, and pulse and purge
 * operations.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
    public interface IJobManager : IJobManagerBase
    {
        int QueuedCount { get; }
        event EventHandler<JobStatusEventArgs> JobStatusChanged;
        Response<VisualMonitorDocumentInfo> GetJobVisualMonitoringInfo(long processId);

        JobStatus GetJobStatus(long processId);

        JobInfoShort[] GetJobInfosShort(long[] processIds);

        ErrorInfo GetJobErrorInfo(long processId);

        /// <summary>
        /// Awaitable counterpart of StartJob from IJobManagerBase; both return a Response wrapping
        /// a long.
        /// </summary>
        Task<Response<long>> StartJobAsync(Job job, UserInfo userInfo);

        Response<long> StopProcess(long processId, UserInfo userInfo);

        /// <summary>
        /// objectData is a params array, so callers may pass any number of objects, or none, after
        /// the process id.
        /// </summary>
        Response<long> ProcessObject(long processId, params object[] objectData);


        long FindRunningProcess(string name);

        Response<JobInfo[]> DeleteJobInfos(JobListFilter filter, UserInfo userInfo);

        Response<JobInfo[]> GetJobInfos(JobListFilter filter, UserInfo userInfo);

        /// <summary>
        /// ResumeJob and RerunJob both take a job id and a parent id along with the requesting
        /// user.
        /// </summary>
        Response<long> ResumeJob(long jobId, long parentId, UserInfo user);

        Response<long> RerunJob(long jobId, long parentId, UserInfo user);

        Response<int> ChangeJobPriority(long jobId, JobPriority newPriority);

        void ManageJob(JobManagementEventArgs args);

        /// <summary>
        /// Use this method to send Job Management Commands (e.g. Stop, Pause, Resume) to AI server. It is not designed
        /// for internal JobManager use.
        /// </summary>
        /// <param name="args"></param>
        Task ManageJobAsync(JobManagementEventArgs args);

        bool IsQueuedOrRunning(IScheduledJob scheduledJob);

        long FindRunningOrQueueProcess(IScheduledJob job);
        void PurgeLog();

        Response<long> PurgeStaleJobs();

        Response<AsyncEndpointResult> GetAsyncJobOutput(long id);
        /// <summary>
        /// Both pulse methods take no arguments and return nothing, so their work depends only on
        /// the implementation's own state.
        /// </summary>
        void JobPulse();
        void ShortJobInfoCachePulse();
        JobCountDTO GetJobCount();
    }
}
