using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading.Channels;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Python.Runtime;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Server job that runs an AI agent flow session: creates and verifies the session, relays
/// messages, persists state for hibernation and records job status.
/// </summary>
internal class AiFlowServerProcess : FlowProcessBase
{
    public AiAgentSession? Session;
    public DateTime LastActivityTime { get; private set; }
    public PyModule Scope { get; internal set; }
    public string MappedParametersXml { get; internal set; }
    private readonly long _jobId;

    private readonly ConcurrentDictionary<string, TaskMonitoringInfo> MonitoringInfos = new();
    public readonly ConcurrentDictionary<string, ITaskProcessor> ActiveItems = new();


    public readonly Channel<NodeEnvelope> WaitingForInputChannel;
    public EventHandler? OnWaitingForUserInput;

    public AiFlowServerProcess(IServerComponentHost host, Job job) : base(host, job, job.Name)
    {
        _jobId = job.Id;
        LastActivityTime = DateTime.UtcNow;
        // Setting the session ID to the job ID lets a hibernated chat session be found again by
        // the job.
        SessionId = job.Id;   // For Hibernated AI Chat Session: this SessionId of process is used to restore the session 
        // SingleReader is set, so exactly one consumer must read waiting nodes.
        WaitingForInputChannel = Channel.CreateUnbounded<NodeEnvelope>(new UnboundedChannelOptions { SingleReader = true });
        MappedParametersXml = job.MappedParametersXml;  // populate incoming RawParams data
    }

    public async Task EnqueueWaitingNode(AiAgentNode node)
    {
        var tcs = new TaskCompletionSource<bool>();
        var envelope = new NodeEnvelope(node, tcs);
        await WaitingForInputChannel.Writer.WriteAsync(envelope);
        // Returns only once the reader completes the envelope's task, so the calling node stays
        // blocked until input is handled.
        await envelope.Completion.Task; // Wait for completion
    }

    private AiAgentSession? CreateSession()
    {
        // Stops before any Python.NET call when no Python library is configured.
        if (string.IsNullOrWhiteSpace(Runtime.PythonDLL))
            throw new TransferException("Python not found on the system. Please check your path environment variable. Restart is required.");

        if (Scope is null)
        {
            // Creating the Python scope needs the GIL; a scope that already exists, for example on
            // resume, is reused.
            using (Py.GIL())
            {
                Scope = Py.CreateScope();
            }
        }

        var context = new AiProcessContext(Job, MonitoringInfo, null);
        // A restored session keeps its previous ID; otherwise a new one is created.
        var sessionId = RestoredSessionId ?? Guid.NewGuid();
        var aiSessionInfo = AiAgentSession.AddSessionInfo(Host, sessionId, Job.Id, AiAgentType.AiFlow, Job.UserInfo);
        var session = new AiAgentSession(context, Host, aiSessionInfo, sessionId);

        TenantContext.User = ((TransferServer)Host).Auth?.GetUser(Job?.UserInfo?.UserName);

        var docContext = new FlowDocumentContext(session?.Document, Job: Job) { UserInfo = Job?.UserInfo };

        // Verification runs only for new sessions; a restored document was already verified when
        // first started.
        if (RestoredSessionId is null)
        {
            var verifier = new AiFlowDocumentVerifier(docContext, Job);
            VerifyDocument(verifier);
        }

        session.UnhandledException += delegate(object _, UnhandledErrorEventArgs args)
        {
            RaiseUnhandledException(args);
        };

        session.Completed += delegate(object _, EventArgs _)
        {
            RaiseCompleted();
        };
        session.Terminated += delegate(object _, UnhandledErrorEventArgs args)
        {
            RaiseTerminated(args.ErrorInfo);
        };
        session.Closed += delegate(object _, EventArgs args)
        {
            Close();
        };

        session.OnInputNodeStarted += (_, _) =>
        {
            OnWaitingForUserInput?.Invoke(this, EventArgs.Empty);
        };
        session.MappedParametersXml = MappedParametersXml;
        session.Scope = Scope;
        return session;

    }


    protected override void OnStart()
    {
        base.OnStart();
        Session?.Start();
    }

    protected virtual void VerifyDocument(AiFlowDocumentVerifier verifier)
    {
        verifier.Verify();
        foreach (var message in verifier.Messages.AllMessages)
        {
            TraceWriter?.Write(new TraceItem(message));
        }

        if (verifier.Messages.ErrorCount > 0)
            throw new VerificationException(verifier.Messages.ErrorText.Replace("\n", "  "));
    }

    private void TraceWriter_UnhandledException(object? sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }
    /// <summary>
    /// Rejects messages addressed to another job, then records activity time and saves state after
    /// each processed message.
    /// </summary>
    public async Task ProcessMessage(AiAgentMessage message)
    {
        if (Session is null)
            throw new InvalidOperationException("Session not initialized");
        if (message.AiAgentJobId != _jobId)
            throw new InvalidOperationException($"Message Session ID {message.AiAgentJobId} does not match process Session ID {_jobId}");
        await Session.ProcessMessage(message);
        LastActivityTime = DateTime.UtcNow;
        PersistSessionState();
    }

    public AiSessionState? LastSavedState { get; private set; }

    public Guid? RestoredSessionId { get; internal set; }

    /// <summary>
    /// Keeps only an in-memory snapshot in LastSavedState; errors are raised as events rather than
    /// thrown.
    /// </summary>
    private void PersistSessionState()
    {
        if (Session is null) return;
        try
        {
            var state = new AiSessionState
            {
                AiAgentJobId = _jobId,
                SessionId = Session.SessionId,
                LastActivityTime = LastActivityTime,
                JobId = Id,
                Status = Status,
                FlowDocument = Session.Document,
                ClientId = Job.ClientId,
            };

            state.AgentSessionState = PersistAgentSessionState(Session);
            LastSavedState = state;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    public void Resume(AiSessionState state)
    {
        if(Session is not null)
            Session.Scope = Scope;
        Session?.Resume(state.AgentSessionState);
        SetStatusAndInfo(state);
        if(Session is not null)
        {
            Session.IsHibernated = false;
            // Restore listeners run in the background without being awaited, so their failures
            // never reach Resume.
            _ = Task.Run(async () => await Session.Listeners.OnRestore(Session));
        }
    }
    private void SetStatusAndInfo(AiSessionState state)
    {
        Status = JobStatus.Running;
        if (MonitoringInfo is JobMonitoringInfoBase jobInfoBase)
        {
            jobInfoBase.Name = state.AgentSessionState?.SessionName ?? "AiAgentSession";
            UpdateJobInfoStatus(JobStatus.Running);
        }
    }

    private void UpdateJobInfoStatus(JobStatus status)
    {
        try
        {
            if (!Host.UsesRepository) return;

            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Shared);

            var sqlUpdate = new SqlUpdate
            {
                Table = new SqlTable { Name = "JobInfo" },
                ColumnValues =
                {
                    new SqlColumnValue("Status", new SqlConstant(status.GetDescription(), DataType.String)),
                    new SqlColumnValue("UpdateDtTm", new SqlConstant(DateTime.UtcNow, DataType.Date))
                }
            };
            sqlUpdate.Where.AddBinaryExpression("Id", Id.ToString(), SqlBinaryOperatorType.Equal, "");

            var query = Host.DbInfo.CreateSqlCodeGenerator(sqlUpdate).GenerateSql();
            using var command = Host.DbInfo.GetProvider().CreateCommand(query, connection);
            Host.DbInfo.GetProvider().ExecuteNonQuery(command);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    /// <summary>
    /// Recursive: each child session's state, including its own children, is stored under its
    /// parent.
    /// </summary>
    private AiAgentSessionState PersistAgentSessionState(AiAgentSession session)
    {
        var state = new AiAgentSessionState
        {
            SessionName = session.AiFlowProcess.Name ?? session.Name,
            SessionState = session.Context.State.ToSerializableState()
        };

        foreach (var node in session.RunningNodes.Values)
        {
            var agentNodeState = new AgentNodeState
            {
                Name = node.Name,
                PreviousNodeName = node.PreviousNode?.Name
            };

            state.RunningNodes.Add(agentNodeState);
        }

        foreach (var childSession in session.ChildSessions.Values)
        {
            var childSessionState = PersistAgentSessionState(childSession);
            state.CurrentChildSessions.Add(childSessionState);

        }

        return state;
    }

    private void SaveSerializedOutput()
    {
        var session = Session;
        if (session?.Document?.StateItem is { } stateItem)
        {
            var dataObject = session.Context.State[stateItem.Name] as DynamicDataObject;
            if (MonitoringInfo is JobMonitoringInfoBase monitoringInfo && dataObject is not null)
                monitoringInfo.RawInputOutputVariablesJson = JsonSerializer.Serialize(dataObject.ToSerializableState());
        }
    }

    protected override void RaiseCompleted()
    {
        // Output is saved and "Session Ended" sent only for normal completion; faulted, cancelled,
        // hibernated and limit-terminated jobs skip this but still get their end time set and the
        // session closed.
        if (Status != JobStatus.TerminatedDueToError && Status != JobStatus.AbortedByUser &&
            Status != JobStatus.Hibernated && Status != JobStatus.JobLimitTermination)
        {
            SaveSerializedOutput();
            Status = JobStatus.Completed;
            Session?.SendOutputMessage(Session.BuildOutputMessage("Session Ended", MessageSource.System, "", null, null, AiMessageType.SessionEnded))?.GetAwaiter().GetResult();
        }
        MonitoringInfo.EndTime = DateTime.UtcNow;
        Session?.Close();
        base.RaiseCompleted();
    }

    protected override void OnTerminate()
    {
        try
        {

            if (Session is not null)
            {
                // A cancelled job returns here without messaging, persisting or closing the
                // session; the finally block still runs.
                if (Status == JobStatus.AbortedByUser)
                {
                   
                    return;
                }

                MonitoringInfo.EndTime = DateTime.UtcNow;
                var errorText = string.Empty;
                // Checked in order: an error on a non-faulted job, then the job limit, then a user
                // stop; hibernation, and a faulted job without a limit status, send no message.
                if (Status != JobStatus.TerminatedDueToError && ErrorInfo is not null)
                    errorText = $"Session terminated due to error : {ErrorInfo.Message}";
                else if (Status == JobStatus.JobLimitTermination)
                    errorText = "Session terminated due to error : Job Limit Termination";
                else if (Status != JobStatus.Hibernated)
                    errorText = "Session terminated by user";

                if (!string.IsNullOrWhiteSpace(errorText))
                {
                    SaveSerializedOutput();
                    Session.SendOutputMessage(Session.BuildOutputMessage(errorText, MessageSource.System, "", null, null, AiMessageType.SessionTerminated))?.GetAwaiter().GetResult();
                }
                PersistSessionState();
                Session.Terminate();
                Session?.Close();
                Session = null;
            }

            // Saved hibernation data is deleted unless the job is being hibernated, so it is only
            // kept for a later resume.
            if (ProcessorStatus != ProcessorStatus.Hibernated && Status != JobStatus.Hibernated)
            {
                CleanupHibernatedSession();
            }
        }
        finally
        {
            base.OnTerminate();
            // Runs after the base terminate so the repository records the final status.
            UpdateJobInfoStatus(Status);
        }
    }

    private void CleanupHibernatedSession()
    {
        try
        {
            var chatSessions = new AiHibernatedSessionPersister(Host);
            if (chatSessions.SessionExists(_jobId))
            {
                chatSessions.DeleteSession(_jobId);
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(new Exception($"Failed to clean up hibernated session {_jobId}: {ex.Message}", ex));
        }
    }

    public void Hibernate()
    {
        // Status must be set before saving so the snapshot records Hibernated.
        Status = JobStatus.Hibernated;
        ProcessorStatus = ProcessorStatus.Hibernated;
        if (Session is not null)
        {
            Session.IsHibernated = true;
            PersistSessionState();
        }

        UpdateJobInfoStatus(JobStatus.Hibernated);
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        if (!Host.UsesRepository)
        {
            MonitoringInfo.TraceWriter = new TraceWriterCollection(Job, MonitoringInfo.TraceItems);
            Job.TraceWriter = MonitoringInfo.TraceWriter;
            _TraceWriter = Job.TraceWriter;
        }
        
        // Order matters: the process link and the running message loop must be in place before the
        // session initializes and can emit messages.
        Session = CreateSession();
        Session.AiFlowProcess = this;
        Session._messageProcessor.ProcessMessages();
        Session.Initialize();
    }

    protected override IJobMonitoringInfo CreateMonitoringInfoImp()
    {
        return new JobMonitoringInfo // intentionally using JobMonitoringInfo instead of JobMonitoringInfoBase
        {
            Host = Host,
            ProcessType = ServerJobType.AiFlow.ToString(),
            Status = Status,
            Name = Name,
            Id = Id,
            StartTime = DateTime.UtcNow,
            LastActivityTime = LastActivityTime
        };
    }

    public override void UpdateMonitoringInfo(bool forceUpdate = false)
    {
        base.UpdateMonitoringInfo(forceUpdate);

        // Item monitoring is refreshed in parallel; the concurrent dictionary keeps the writes
        // safe, and items that have finished keep their last recorded info.
        Parallel.ForEach(ActiveItems, (item) =>
        { 
            item.Value.UpdateMonitoringInfo();
            MonitoringInfos[item.Key] = item.Value.TaskMonitoringInfo as TaskMonitoringInfo;
        });

        if (MonitoringInfo is JobMonitoringInfo jobInfo)
        {
            jobInfo.TasksStarted.Clear();
            jobInfo.TasksStarted.AddRange(MonitoringInfos.Values);
        }
    }

    private void UpdateMonitoringInfo()
    {
        if (MonitoringInfo is JobMonitoringInfo jobInfo)
        {
            jobInfo.LastActivityTime = LastActivityTime;
        }
    }
}
