/*
 * Worker-side job manager for the client service type, built on the multitenant manager. A job
 * with Id 0 is new and goes through the inherited queue-and-publish path. A job that already has
 * an id has reached this worker: its completion object is registered, its queue item is marked
 * taken, its process is started and a JobStartedMessage is published. It also implements
 * IAiProcessManager by delegating to the running-process table and base methods, and it owns an AI
 * communication service from construction until Dispose.
 */
using System;
using System.Data.Common;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Oql;
using Selmerel.Persistence;
using static Selmerel.Core.JaldaLinContext;

namespace Selmerel.Transfer.Server
{
    [AllowedOnServiceType(new[] { Selmerel.Core.ProductType.SELMEREL_DATA_STACK_CLIENT })]
    internal class ServerComponentJobManagerWorker
        : ServerComponentJobManagerMultitenant, IJobManagerWorker, IAiProcessManager
    {
        protected readonly IServerComponentHost _host;
        // Completion objects are registered by host name and job id when an existing job starts,
        // and all entries for that job id are removed if the start fails.
        public JobTaskCompletionSourceList TaskCompletionSourceList { get; }
        private readonly AiCommunicationService _aiCommunicationService;

        public ServerComponentJobManagerWorker(IServerComponentHost host) : base(host)
        {
            _host = host;
            TaskCompletionSourceList = new JobTaskCompletionSourceList();

            // we will send enough pulse signals to make sure that, we pulse only at 100 millisecond intervals
            PulseCount = 100;

            // Agent messages relayed to the worker reach the AI flow jobs it runs.
            _aiCommunicationService = new(Host, this);
            // Initialization happens inside the constructor, so building the worker starts AI
            // communication; Dispose is where it is torn down.
            _aiCommunicationService.InitializeAiCommunicationManager();
        }

        // Returns null when the id is not in RunningProcesses.
        IProcess IAiProcessManager.GetRunningProcess(long processId) => RunningProcesses.TryGetValue(processId, out var process) ? process : null;

        // TryAdd leaves an existing entry in place if the id is already registered.
        void IAiProcessManager.RestoreSession(long processId, IProcess process) => RunningProcesses.TryAdd(processId, process);

        IProcess IAiProcessManager.CreateProcess(IServerComponentHost host, Job job) => CreateProcess(host, job);

        void IAiProcessManager.InitializeProcess(IProcess process) => InitializeProcess(process);

        // Marked async only to wrap the synchronous GetJobInfos result in a Task.
        async Task<Response<JobInfo[]>> IAiProcessManager.GetJobInfos(JobListFilter filter, UserInfo userInfo) => GetJobInfos(filter, userInfo);

        void IAiProcessManager.RaiseEvent(ServerEvent serverEvent) => RaiseEvent(serverEvent);

        void IAiProcessManager.RaiseErrorEvent(Exception exception) => RaiseErrorEvent(exception);

        // The AI communication service is disposed before base disposal, and only on the disposing
        // path.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _aiCommunicationService?.DisposeAiCommunicationManager();
            }

            base.Dispose(disposing);
        }

        public override Response<long> StartJob(Job job, UserInfo userInfo)
        {
            try
            {
                // Id 0 means the job has no queue row yet, so it is queued and published instead
                // of being run here.
                if (job.Id == 0)
                {
                    // start new job.
                    return base.StartJob(job, userInfo);
                }
                
                // existing job

                // but before starting a job check task completion source object
                // and save it to the task completion source list.
                if (job.TaskCompletionSourceObject != null)
                {
                    TaskCompletionSourceList.Add(_host.Name, job.Id, job.TaskCompletionSourceObject);
                }

                // Start process
                var response = new Response<long>();
                // Order: the item is marked taken, its process is started, and only then is
                // JobStartedMessage published with the queue item's id.
                var jobQueueItem = JobQueue.UpdateJobItemToTaken(job, userInfo);
                StartProcessAsync(jobQueueItem);
                response.Result = jobQueueItem.Id;
                var jobStartedMessage = new JobStartedMessage(jobQueueItem.Id, _host.Name);
                MassTransitBus.Publish(jobStartedMessage);

                return response;
            }
            catch (Exception e)
            {

                // All completion entries for this job id are dropped, the error is raised as an
                // event, and the original exception is rethrown to the caller.
                if (job.TaskCompletionSourceObject != null)
                {
                    TaskCompletionSourceList.RemoveAll(t => t.JobId == job.Id);
                }
                var exceptionMsg = $"Error starting job {job.Id}: {e.Message}";
                var eventTrace = new JobManagementEvent(job.Id, exceptionMsg);
                JaldaLinContext.EventManager.RaiseEvent(eventTrace);

                throw;
            }
        }
    }
}
