/*
 * Routes AI agent messages from the host's communication manager either to a stateful AiFlow
 * process, found through a persisted session record, or to a stateless delivery path, and replies
 * to the client with an error message when delivery fails. It also keeps AiFlow processes in
 * RunningProcesses once they are created, and on each pulse hibernates and terminates those idle
 * longer than the session timeout. When a process is removed it disposes the process's Python
 * scope. The message handler is subscribed in the constructor and unsubscribed in Dispose, which
 * also terminates every tracked process and empties the map.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Python.Runtime;


namespace Selmerel.Transfer.Server;

internal class ServerComponentAiProcessManager : ServerComponentAiNonJobManager, IAiProcessManager, IAiJobManager
{
    private readonly int _orphanProcessRecoveryCutOffInMinutes = 30;
    private readonly ConcurrentDictionary<long, AiFlowServerProcess> _activeProcesses;
    /// <summary>
    /// Inactivity limit compared in CheckSessionTimeouts; set to one hour in the constructor.
    /// </summary>
    private readonly TimeSpan _sessionTimeout;
    private readonly AiCommunicationService _aiCommunicationService;

    public AiServerContext ServerContext { get; init; }

    public ServerComponentAiProcessManager(IServerComponentHost host) : base(host)
    {
        _sessionTimeout = TimeSpan.FromHours(1);

        PulseCount = 1;

        ServerContext = new AiServerContext();
        // The handler is attached here, so messages can reach DeliverMessage as soon as
        // construction finishes.
        InitializeAiCommunicationManager();
    }

    /// <summary>
    /// Explicit interface members forward to protected or base members, so callers holding only
    /// IAiProcessManager can reach them.
    /// </summary>
    IProcess IAiProcessManager.GetRunningProcess(long processId)
    {
        // Returns null rather than throwing when no process is registered under the id.
        return RunningProcesses.TryGetValue(processId, out var process) ? process : null;
    }

    IProcess IAiProcessManager.CreateProcess(IServerComponentHost host, Job job)
    {
        return CreateProcess(host, job);
    }

    void IAiProcessManager.InitializeProcess(IProcess process)
    {
        InitializeProcess(process);
    }

    async Task<Response<JobInfo[]>> IAiProcessManager.GetJobInfos(JobListFilter filter, UserInfo userInfo)
    {
        return base.GetJobInfos(filter, userInfo);
    }

    void IAiProcessManager.RaiseEvent(ServerEvent serverEvent)
    {
        base.RaiseEvent(serverEvent);
    }

    void IAiProcessManager.RaiseErrorEvent(Exception exception)
    {
        base.RaiseErrorEvent(exception);
    }

    private async Task AiCommunicationManager_MessageReceived(AiAgentMessage msg)
    {
        // Copies the fields into a new message because DeliverMessage overwrites AiAgentJobId, so
        // the received object is left unchanged.
        var message = new AiAgentMessage
        {
            ClientId = msg.ClientId,
            AiAgentJobId = msg.AiAgentJobId,
            SessionId = msg.SessionId,
            Message = msg.Message,
            UserId = msg.UserId,
            AgentName = msg.AgentName,
            BotChannel = msg.BotChannel
        };

        var result = await DeliverMessage(message);
        
        // A failed delivery is reported twice: as an unhandled-exception event and as an error
        // reply to the client.
        if (result.ErrorInfo != null)
        {
            JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(result.ErrorInfo));
            await SendErrorMessage(message, result.ErrorInfo);
        }
    }

    private void InitializeAiCommunicationManager()
    {
        Host.AiCommunicationManager.MessageReceived += AiCommunicationManager_MessageReceived;
    }

    private async Task SendErrorMessage(AiAgentMessage aiAgentMessage, ErrorInfo responseErrorInfo)
    {
        // The reply keeps the original client, job and session ids so the client can match it to
        // its request, and it is marked as a high-priority error from the server.
        var response = new AiAgentMessage
        {
            MessageId = Guid.Empty,
            LastMessageId = Guid.Empty,
            ClientId = aiAgentMessage.ClientId,
            AiAgentJobId = aiAgentMessage.AiAgentJobId,
            SessionId = aiAgentMessage.SessionId,
            Message = "Error reaching the agent process: " + responseErrorInfo.Message,
            ArtifactPath = aiAgentMessage.ArtifactPath,
            Source = MessageSource.Server,
            SourceNode = null,
            Target = MessageTarget.Client,
            MessageType = AiMessageType.Error,
            MessagePriority = AiMessagePriority.High,
            ContentType = AiMessageContentType.Text
        };

        await Host.AiCommunicationManager.SendMessage(response);

        RaiseEvent(new ServerEvent {
            Message =
                $"AI Process not found for SessionId: {aiAgentMessage.AiAgentJobId} with error: {responseErrorInfo.Message}",
            Severity = ServerEventSeverity.Error,
            ErrorInfo = responseErrorInfo
        });
    }

    /// <summary>
    /// Never throws: any exception, including one from the session lookup, becomes an Error
    /// response with its ErrorInfo set.
    /// </summary>
    private async Task<Response<bool>> DeliverMessage(AiAgentMessage message)
    {
        var response = new Response<bool>();

        try
        {
            var sessionInfo = GetSessionInfo(message);
            var aiAgentJobId = sessionInfo?.AiAgentJobId;
            // With no session record, the job id becomes -1, and that value appears in the "no
            // active AI process" error text.
            message.AiAgentJobId = aiAgentJobId ?? -1;

            // Only a session of type AiFlow with a job id goes to DeliverToAiFlow; a missing
            // session or any other agent type falls through to stateless delivery.
            if (sessionInfo != null && sessionInfo.AgentType == AiAgentType.AiFlow && aiAgentJobId.HasValue)
            {
                await DeliverToAiFlow(message, aiAgentJobId.Value, response);
            }
            else
            {
                var delivered = await TryDeliveringToStatelessSession(message);

                if (delivered)
                {
                    response.Result = true;
                    response.ResponseType = CommandResponseType.Success;
                }
                else
                {
                    response.ErrorInfo = new ErrorInfo($"No active AI process found for SessionId: {message.AiAgentJobId}");
                    response.ResponseType = CommandResponseType.Error;
                }
            }
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
            response.ResponseType = CommandResponseType.Error;
        }

        return response;
    }

    private AiSessionInfo GetSessionInfo(AiAgentMessage message)
    {
        // Opens a fresh connection for each lookup and disposes it after the load. The result may
        // be null, which DeliverMessage handles.
        var sessionPersister = new AiSessionInfoPersister(Host.DbInfo);

        using (var connection = Host.CreateAndOpenConnection())
        {
            return sessionPersister.Load(message.SessionId, connection);
        }
    }

    /// <summary>
    /// Attempts to deliver an AI agent message to a stateless session.
    /// </summary>
    /// <remarks>
    /// This method constructs a <see cref="PassiveSessionDeliveryBoy"/> instance
    /// to handle the delivery process.
    /// </remarks>
    /// <param name="message">The AI agent message to be delivered.</param>
    /// <returns>
    /// A task that resolves to a <see cref="bool"/> indicating whether the message was successfully delivered.
    /// </returns>
    private async Task<bool> TryDeliveringToStatelessSession(AiAgentMessage message)
    {
        var deliveryBoy = new PassiveSessionDeliveryBoy(Host);

        var delivered = await deliveryBoy.TryDeliver(message);

        return delivered;
    }

    /// <summary>
    /// Recovery mechanism for orphaned sessions when server restarts.
    /// </summary>
    private void RecoverOrphanedSessions()
    {
        try
        {
            // Each orphan found is passed to RestoreSession. A failure on one session is raised as
            // an error event and the loop goes on to the next session.
            var cutoffTime = DateTime.UtcNow;
            var orphanedSessions = SessionPersister.GetSessionsOlderThan(cutoffTime);
            
            foreach (var orphan in orphanedSessions)
            {
                try
                {
                    // Create recovery process for orphaned session
                    var recoveryProcess = RestoreSession(orphan.AiAgentJobId);
                }
                catch (Exception ex)
                {
                    RaiseErrorEvent(new Exception($"Failed to recover orphaned session {orphan.AiAgentJobId}: {ex.Message}", ex));
                }
            }
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Runs after base startup so the base component is already started before hibernated
        // sessions are cleaned up.
        CleanupTerminalHibernatedSessions();
    }

    protected override void SetJobType(Job job)
    {
        // The three AI job types return early, so base.SetJobType only sees other job types.
        if (job.TransferJobType == ServerJobType.AiFlow)
        {
            job.TransferJobType = ServerJobType.AiFlow;
            return;
        }
        
        if (job.TransferJobType == ServerJobType.AiFileProcessing)
        {
            job.TransferJobType = ServerJobType.AiFileProcessing;
            return;
        }

        if (job.TransferJobType == ServerJobType.AiWorkflow)
        {
            job.TransferJobType = ServerJobType.AiWorkflow;
            return;
        }

        base.SetJobType(job);
    }

    private Job RecreateJobFromState(AiSessionState sessionState)
    {           
        try
        {
            // Query the job info for the job ID
            var jobInfo = GetJobInfos(new JobListFilter { JobIds = { sessionState.JobId } },
                new UserInfo(true)
            ).Result;
            
            // Verify the session ID matches
            if (jobInfo.Length == 0 || jobInfo[0].SessionId != sessionState.AiAgentJobId)
            {
                RaiseEvent(new ServerEvent
                {
                    Message = $"Job/Session ID mismatch for job {sessionState.JobId}",
                    Severity = ServerEventSeverity.Warning
                });
                return null;
            }
            
            return CreateSessionJob(sessionState, jobInfo[0]);
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(new Exception($"Failed to recreate job from session state: {ex.Message}", ex));
            return null;
        }
    }

    protected override async void Pulse()
    {
        base.Pulse();

        // Timeouts are not checked while a safe-shutdown warning is active.
        if (!(SafeShutdownWarning))
        {
            CheckSessionTimeouts();
        }
    }

    private void CheckSessionTimeouts()
    {
        var currentTime = DateTime.UtcNow;

        foreach (var process in RunningProcesses.Values)
        {
            // Non-AiFlow processes and suspended sessions are skipped, so a suspended session is
            // never hibernated by timeout.
            if (process is not AiFlowServerProcess aiProcess) continue;
            if (aiProcess.Status == JobStatus.Suspended) continue;

            if (aiProcess.IsCompleted)
            {
                RunningProcesses.TryRemove(aiProcess.SessionId, out _);
                continue;
            }

            // The comparison is strict. For example, 61 minutes of inactivity exceeds the one-hour
            // timeout and triggers hibernation, while exactly 60 minutes does not.
            var inactiveTime = currentTime - aiProcess.LastActivityTime;
            if (inactiveTime > _sessionTimeout)
            {
                try
                {
                    // Order matters: the process hibernates, then its last saved state is
                    // persisted, and only then is it terminated. A throw at any step is raised as
                    // an error event and the remaining steps for that process are skipped.
                    aiProcess.Hibernate();

                    SessionStateManager.Hibernate(aiProcess.LastSavedState);

                    aiProcess.Terminate();
                    
                    RaiseEvent(new ServerEvent
                    {
                        Message = $"AI Session {aiProcess.SessionId} hibernated due to inactivity",
                        Severity = ServerEventSeverity.Warning
                    });
                }
                catch (Exception ex)
                {
                    RaiseErrorEvent(ex);
                }
            }
        }
    }

    protected override IProcess CreateProcessInstance(IServerComponentHost host, Job job)
    {
        // Only AiFlow instances are registered, under job.Id. Other process types are returned
        // without being tracked here.
        var session = base.CreateProcessInstance(host, job);

        OnSessionInitialized(session, job.Id);

        return session;
    }

    private void OnSessionInitialized(object sender, long sessionId)
    {
        if (sender is AiFlowServerProcess aiProcess)
        {
            // TryAdd leaves an existing entry in place if the id is already registered.
            RunningProcesses.TryAdd(sessionId, aiProcess);

            RaiseEvent(new ServerEvent
            {
                Message = $"AI Process registered with SessionId: {sessionId}",
                Severity = ServerEventSeverity.Info
            });
        }
    }

    private void OnSessionTerminated(long sessionId)
    {
        // Cleanup runs only if this call actually removed the entry, so a second call for the same
        // id does nothing.
        if (RunningProcesses.TryRemove(sessionId, out var process))
        {
            if (process is AiFlowServerProcess aiProcess)
            {
                // The scope is a Python.NET object, so it is disposed while holding the Python
                // global interpreter lock.
                using (Py.GIL())
                {
                    aiProcess?.Scope?.Dispose();
                    
                    RaiseEvent(new ServerEvent
                    {
                        Message = $"AI Process unregistered with SessionId: {sessionId}",
                        Severity = ServerEventSeverity.Info
                    });
                }
            }
        }
    }

    protected override void RemoveAndDispose(IProcess process)
    {
        if (process is AiFlowServerProcess aiProcess)
        {
            // Monitoring info is forced up to date before the base removes the process, so the
            // final state is recorded.
            process.UpdateMonitoringInfo(forceUpdate: true);

            base.RemoveAndDispose(process);
            
            // Clean up session-specific data
            OnSessionTerminated(process.Id);

            return;
        }

        base.RemoveAndDispose(process);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unsubscribe from events
            Host.AiCommunicationManager.MessageReceived -= AiCommunicationManager_MessageReceived;

            foreach (var process in RunningProcesses.Values)
            {
                try
                {
                    // A failure to terminate one process is raised as an error event, and the loop
                    // still terminates the rest before the map is cleared.
                    process.Terminate();
                }
                catch (Exception ex)
                {
                    RaiseErrorEvent(ex);
                }
            }

            RunningProcesses.Clear();
        }

        base.Dispose(disposing);
    }
}
