/*
 * Declares two contracts: process management keyed by a long process id, and a queue of API client
 * log builders counted with a long.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IAiProcessManager
    {
        IProcess GetRunningProcess(long processId);
        void RestoreSession(long processId, IProcess process);
        IProcess CreateProcess(IServerComponentHost host, Job job);
        void InitializeProcess(IProcess process);
        Task<Response<JobInfo[]>> GetJobInfos(JobListFilter filter, UserInfo userInfo);
        void RaiseEvent(ServerEvent serverEvent);
        /// <summary>
        /// Errors reach listeners either wrapped in a ServerEvent through RaiseEvent or straight
        /// from an Exception here.
        /// </summary>
        void RaiseErrorEvent(Exception exception);
    }

    public interface IApiClientLogsQueue
    {
        void EnqueueLogs(ILogBuilder item);
        ApiClientLogItemList DequeueAllLogs();
        long Count();
    }
}
