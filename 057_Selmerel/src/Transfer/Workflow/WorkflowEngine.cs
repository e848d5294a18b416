/*
 * Runs one workflow job: Create builds the job, workflow graph and dataflow chain, OnInitialize
 * builds the workers, message pump, task manager and orchestrator, and OnStart starts the
 * orchestrator and a polling timer. Each timer tick runs under EngineLocker. It monitors jobs,
 * drains queued task messages and passes each one to the task manager, workers and orchestrator in
 * that order, then decides whether the run ends, fails or keeps waiting. Termination first
 * broadcasts a WorkflowTerminating message and then shuts down dataflow items, components and
 * shared resources in a fixed order. Initialization must happen before start, because the timer
 * and orchestrator are created there.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{
    internal partial class WorkflowEngine : Processor, IFlowEngine, IProcessor, IDisposable
    {
        /// <summary>
        /// Taken from the job in the Job setter, not created here.
        /// </summary>
        internal CancellationTokenSource CancellationTokenSource;
        internal WorkflowRunOptions RunOptions;

        /// <summary>
        /// This, the timer, orchestrator and message pump are created in InitializeEngine and stay
        /// null until it runs.
        /// </summary>
        internal WorkflowWorkers TaskWorkers;
        private SelmerelTimer Timer;
        private WorkflowProcessOrchestrator Orchestrator;
        internal WorkflowToRtContext RtContext;
        internal SharedPipelineResources SharedResources;

        internal WorkflowMessagePump MessagePump;
        /// <summary>
        /// Holds the job id and name copied in the Job setter; UpdateResumeInfo records item states
        /// into it and saves it.
        /// </summary>
        private readonly WorkflowState CurrentRunState = new WorkflowState();
        /// <summary>
        /// Filled in InitializeEngine as task manager, workers, orchestrator; BroadcastMessage
        /// visits them in that order and does nothing while this is null.
        /// </summary>
        private IMessageProcessor[] MessageProcessors;
        internal readonly ProcessorChainItemList SingletonAndContext = new ProcessorChainItemList();
        internal VerificationMessageDictionary VerificationMessages = new VerificationMessageDictionary();

        /// <summary>
        /// WorkflowChain and DocumentContext are assigned before Job because the Job setter writes
        /// to both.
        /// </summary>
        public WorkflowEngine(WorkflowDocumentBase document, WorkflowGraph workflowChain, DataflowChain dataflowChain, JobMonitoringInfo monitoringInfo, Job job) : base(document.Name)
        {
            DocumentContext = new FlowDocumentContext(document, "WorkflowEngine:30", null, null) { UserInfo = job.UserInfo };
            WorkflowChain = workflowChain;
            DataflowChain = dataflowChain;
            MonitoringInfo = monitoringInfo;
            Document = document;
            Job = job;
        }


        public string FilePath { get; set; } = string.Empty;


        private Job _job;
        private bool _EndedEventFired;
        private WorkflowRuntimeTaskManager _taskManager;

        internal WorkflowRuntimeTaskManager TaskManager
        {
            get => _taskManager;
            private set => _taskManager = value;
        }

        public Job Job
        {
            get => _job;
            // Copies the job's name, options, cancellation source, ids, user and trace writer into
            // the engine; value must be non-null because its members are read directly, e.g. a job
            // named "Nightly.wf" gives the engine the name "Nightly".
            set
            {
                Name = Path.GetFileNameWithoutExtension(value.Name);
                _job = value;
                WorkflowChain.Job = value;
                RunOptions = value.WorkflowStartOptions;
                CancellationTokenSource = value.CancellationTokenSource;
                CurrentRunState.JobId = value.Id;
                CurrentRunState.Name = value.Name;
                DocumentContext.Job = value;
                RunOptions = value.WorkflowStartOptions;
                CurrentRunState.JobId = value.Id;
                CurrentRunState.Name = value.Name;
                DocumentContext.UserInfo = value.UserInfo;
                Name = Path.GetFileNameWithoutExtension(value.Name);
                TraceWriter = value.TraceWriter;
            }
        }

       
        /// <summary>
        /// Builds the runtime components in dependency order; on any exception it records the error
        /// in MonitoringInfo, terminates whatever was built and raises the exception instead of
        /// rethrowing.
        /// </summary>
        protected void InitializeEngine()
        {
            try
            {
                // Only created here; it does not tick until StartEngine calls Start.
                Timer = new SelmerelTimer(100);

                Instance = new DocumentInstance(DocumentContext.Document,
                    DocumentContext.SourceMeta);
                
                TaskWorkers = new WorkflowWorkers(this);
                MessagePump = new WorkflowMessagePump(this);
                // Worker and task-manager exceptions go into the message pump and are handled on a
                // later tick, while initializer and orchestrator exceptions are raised at once.
                TaskWorkers.UnhandledException += (_, args) =>
                {
                    MessagePump.UnhandledException(args.ErrorInfo);
                };
                TaskManager = new WorkflowRuntimeTaskManager(this);
                TaskManager.UnhandledException += (_, args) =>
                {
                    MessagePump.UnhandledException(args.ErrorInfo);
                };
                
                // The initializer is disposed when the try block ends.
                using var initializer = new WorkflowInitializer(this);
                initializer.UnhandledException += (sender, info) => { RaiseUnhandledException(info); };
                initializer.Initialize();
                
                // Context and singleton actions run before workers and task manager are
                // initialized.
                TaskManager.RunContextAndSingletonActions();
                
                TaskWorkers.Initialize();
                TaskManager.Initialize();
                
                Orchestrator = new WorkflowProcessOrchestrator(this, TaskManager);
                Orchestrator.Completed += Orchestrator_Completed;
                Orchestrator.UnhandledException += (_, args) =>
                {
                    RaiseUnhandledException(args);
                };
                
                // Built after the orchestrator exists so all three processors receive broadcasts.
                MessageProcessors = new IMessageProcessor[] { TaskManager, TaskWorkers, Orchestrator};
                
                Timer.Elapsed += Timer_Elapsed;

                
            }
            catch (Exception ex)
            {
                MonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                TerminateEngine();
                RaiseUnhandledException(ex);
            }
        }
        /// <inheritdoc />
        internal WorkflowDocumentBase Document { get; private set; }
        /// <inheritdoc />
        internal IServerComponentHost Host => Job.Host;

        public int RunningJobsCount => TaskManager.RunningJobsCount;

        /// <inheritdoc />
        internal FlowDocumentContext DocumentContext { get; }
        internal DocumentInstance Instance { get; private set; }
        internal WorkflowGraph WorkflowChain { get; }
        internal DataflowChain DataflowChain { get; }

        /// <inheritdoc />
        internal JobStateBase CurrentState => CurrentRunState;

        /// <summary>
        /// Only the getter is overridden, so reads come from MonitoringInfo while the assignments
        /// in the Job setter and Reset use the base class setter.
        /// </summary>
        public override TraceWriter TraceWriter
        {
            get => MonitoringInfo.TraceWriter;
        }

        public JobStateBase PriorState { get; init; }
        public event EventHandler<FlowEngineEventArgs> Ended;
        public event EventHandler<FlowEngineEventArgs> JobTerminating;
        public event EventHandler<FlowEngineEventArgs> VerificationFailed;

        /// <inheritdoc />
        public JobMonitoringInfoBase MonitoringInfo { get; set; }
        /// <summary>
        /// Serializes timer ticks so two runs of ProcessEngineLoop cannot overlap.
        /// </summary>
        public readonly object EngineLocker = new object();
        
        /// <summary>
        /// Resets the base processor, the graph and every dataflow item, and drops the task
        /// manager; MessagePump must already exist, so InitializeEngine has to have run.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            WorkflowChain.Reset();
            DataflowChain.AllItems.ForEach(item => { item.Reset(); });
            _taskManager = null;
            TraceWriter = TraceWriter.Null;
            MessagePump.Reset();
        }
    }

    internal partial class WorkflowEngine
    {
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            lock (EngineLocker) 
            { 
                ProcessEngineLoop(); 
            }
        }

        /// <summary>
        /// One polling step: refresh job and monitoring state, drain messages, then end or fail the
        /// run only once the task manager is idle; a busy task manager makes it wait for the next
        /// tick.
        /// </summary>
        private void ProcessEngineLoop()
        {
            try
            {
                TaskManager.MonitorJobs();
                UpdateMonitoringInfo(false);
                ProcessMessages();
                // An error on MonitoringInfo takes precedence over the orchestrator's error.
                var errorInfo = MonitoringInfo.ErrorInfo ?? Orchestrator.ErrorInfo;
                //if cancellation requested, maybe close pipeline right away
                if (JaldaLinContext.MasterCancellationToken.IsCancellationRequested)
                {
                    // On master cancellation only the timer stops; no close and no Ended event
                    // happen here.
                    DisposeTimer();
                    return;
                }
                if(!TaskManager.IsIdle)
                {
                    return;
                }
                // Completion can come from the orchestrator or from a user abort; with a pending
                // error the run terminates, otherwise it closes and raises Ended.
                if (Orchestrator.IsCompleted || 
                    Orchestrator.IsWorkflowCompleted() ||
                    MonitoringInfo.Status == JobStatus.AbortedByUser)
                {
                    if (errorInfo is not null)
                    {
                        TerminateWithError(errorInfo);
                        return;
                    }

                    DisposeTimer();
                    Close();
                    RaiseEndedEvent();
                }
                
            }
            catch (Exception ex)
            {
                // Any exception during a tick ends the run as an error termination.
                TerminateWithError(new ErrorInfo(ex));
            }
        }
        
        /// <summary>
        /// Records the error, shuts the engine down and raises Terminated; the timer is disposed in
        /// finally even if termination throws, so no further ticks run.
        /// </summary>
        private void TerminateWithError(ErrorInfo errorInfo)
        {
            try
            {
                MonitoringInfo.ErrorInfo = errorInfo;
                TerminateEngine();
                RaiseTerminated(errorInfo);
            }
            finally
            {
                DisposeTimer();
            }
        }

        /// <summary>
        /// processes messages from running tasks
        /// </summary>
        private void ProcessMessages()
        {
            // Drains the queue in one tick; a dequeued null message stops draining until the next
            // tick.
            while (MessagePump.TryDequeue(out var message) && message != null)
            {
                if (CanBroadcastMessage(message))
                {
                    BroadcastMessage(message);
                }
            }
        }

        /// <summary>
        /// While terminating, only TaskCompleted messages are passed on; others are dequeued and
        /// dropped.
        /// </summary>
        private bool CanBroadcastMessage(WorkflowMessage message) => !IsTerminating || message.MessageType == WorkflowMessageType.TaskCompleted;

        private void BroadcastMessage(WorkflowMessage message, bool isSynchronous = false)
        {
            if (MessageProcessors == null)
            {
                return;
            }

            foreach (IMessageProcessor processor in MessageProcessors)
            {
                processor.ProcessMessage(message);
            }
        }

        /// <summary>
        /// Returns early once the timer is disposed, so repeated calls from several exit paths are
        /// harmless.
        /// </summary>
        private void DisposeTimer()
        {
            if (Timer.IsDisposed)
            {
                return;
            }

            Timer?.Dispose();
        }
        /// <summary>
        /// WorkflowTerminating is broadcast first so every processor sees it before its own
        /// Terminate call, then items, orchestrator, task manager, workers and shared resources
        /// shut down and a forced monitoring update records the final state.
        /// </summary>
        private void TerminateEngine()
        {
            BroadcastMessage(new WorkflowMessage{MessageType = WorkflowMessageType.WorkflowTerminating}, true);

            if (DataflowChain != null)
            {
                foreach (DataflowChainItemBase item in DataflowChain.AllItems)
                {
                    // This pass skips workflow tasks; those are stopped through the task manager.
                    if (!item.Action.IsWorkflowTask)
                    {
                        item.Terminate();
                    }
                }
            }

            // Raised before the components terminate so shared resources already report the
            // pipeline as terminating.
            SharedResources?.PipelineTerminating = true;
            Orchestrator?.Terminate();
            TaskManager?.Terminate();
            TerminateNonWorkflowTasks();
            TaskWorkers?.Terminate();
            SharedResources?.Terminate();
            // Forced update, so the monitoring info reflects the terminated state.
            TaskManager?.UpdateMonitoringInfo(true);
        }
        
        /// <summary>
        /// Filters on IsWorkflowLoop rather than IsWorkflowTask, so an item can also be terminated
        /// by the pass in TerminateEngine.
        /// </summary>
        private void TerminateNonWorkflowTasks()
        {
            DataflowChain.AllItems.Where(item => !item.Action.IsWorkflowLoop)
                .ForEach(item => 
                {
                    item.Terminate();
                });
        }
    }

    internal partial class WorkflowEngine
    {
        /// <inheritdoc />
        protected override void OnClose()
        {
            // Closes non-task dataflow items first, then shared resources, orchestrator, workers
            // and task manager.
            foreach (DataflowChainItemBase item in DataflowChain.AllItems)
            {
                if (!item.Action.IsWorkflowTask)
                {
                    item.Close();
                }
            }

            // A terminating engine terminates shared resources instead of closing them.
            if (IsTerminating)
            {
                SharedResources.Terminate();
            }
            else
            {
                SharedResources?.Close();
            }
            
            Orchestrator.Close();
            TaskWorkers.Close();
            TaskManager.Close();
        }

        /// <inheritdoc />
        protected override void OnTerminate()
        {
            // JobTerminating is raised in finally, so subscribers hear of it even if
            // TerminateEngine throws.
            try
            {
                TerminateEngine();
            }
            finally
            {
                RaiseTerminating();
            }
        }
    }

    internal partial class WorkflowEngine
    {
        /// <summary>
        /// Completion is detected by polling Orchestrator.IsCompleted in ProcessEngineLoop, not
        /// through this handler.
        /// </summary>
        private void Orchestrator_Completed(object sender, EventArgs e)
        {
        }
    }

    /// <inheritdoc />
    internal partial class WorkflowEngine
    {
        /// <inheritdoc />
        public void StartEngine()
        {
            try
            {
                // Fails only when EngineStarting returns false and verification found errors; the
                // workers are told first, and the thrown exception is caught below, so the timer
                // never starts.
                if (!TaskWorkers.EngineStarting() && VerificationMessages.ErrorCount > 0)
                {
                    TaskWorkers.EngineVerificationFailed(VerificationMessages.ErrorMessages);
                    throw new VerificationException(VerificationMessages.ErrorMessages, VerificationMessages.WarningMessages, Localizable.Messages.VerificationFailedStartingEngine.Text);
                }

                Timer.Start();
                Orchestrator?.Start();
            }
            catch (Exception ex)
            {
                // Start failures mark the job TerminatedDueToError and are raised, not rethrown.
                MonitoringInfo.Status = JobStatus.TerminatedDueToError;
                MonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                RaiseUnhandledException(ex);
            }
        }

        /// <inheritdoc />
        public void UpdateResumeInfo(WorkItem item)
        {
            try
            {
                if (CurrentRunState == null)
                {
                    return;
                }
                // Records the item's state and then saves the whole run state through the host
                // under the submission id and server name.
                CurrentRunState.UpdateItemState(item);
                CurrentRunState.SaveState(Host, MonitoringInfo.JobSubmissionId, MonitoringInfo.ServerName);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        public IDataObject GetOutputData(string name)
        {

            // Looks the item up by name; a task that ended in error turns its error message into
            // an exception instead of returning output.
            WorkItem item = WorkflowChain.AllItems[name];
            if ( item.TaskMonitoringInfo?.Status == JobStatus.TerminatedDueToError)
            {
                throw new Exception(item.TaskMonitoringInfo.ErrorInfo.Message);
            }
            
             object items = item.CreateOutput(item.TaskMonitoringInfo);
             // The raw output is mapped using the action's item data as workflow item data.
             return WorkflowWorkerMapper.GetActionOutput(items, item.Action.ItemData as IWorkflowItemData);
        }
        
        public void TaskEnded(WorkItem item)
        {
            // The item closes and the workers learn it ended before dangling single processors for
            // its meta name run; following tasks are notified last.
            item.Close();
            TaskWorkers.TaskEnded(item);
            TaskManager.RunDanglingSingleProcessors(item.MetaName);
            item.NotifyFollowingTasks();
        }
        internal WorkflowRuntimeContext CreateContext(  WorkItem item)
        {
            // Each item gets its own context sharing the engine's host, document instance, shared
            // resources, ids and job.
            WorkflowRuntimeContext context = new WorkflowRuntimeContext(Host, item, Instance, SharedResources)
            {
                ProcessId = MonitoringInfo.Id,
                MonitoringInfo = this.MonitoringInfo,
                SessionId = MonitoringInfo.SessionId,
               Job = Job
            };
            
            return context;
        }
        public void UpdateMonitoringInfo(bool forceUpdate = false)
        {
            TaskManager.UpdateMonitoringInfo(forceUpdate);
        }

        public void UpdateMonitoringInfo(WorkItem item)
        {
            TaskManager.UpdateMonitoringInfo(item);
        }

        internal void RaiseUnhandled(ErrorInfo errorInfo)
        {
            RaiseUnhandledException(errorInfo);
        }


        public void AnnounceTaskCompletion(WorkItem workitem, ErrorInfo errorInfo = null)
        {
            // Items that cannot send completion are ignored; otherwise the completion is queued
            // and handled on the next timer tick.
            if (workitem.CanSendCompletion)
            {
                MessagePump.TaskCompleted(workitem, errorInfo);
            }           
        }

        public JobMonitoringInfoBase GetMonitoringInfoCopy(MonitoringRequestInfo request)
        {
            // Action-level requests refresh the monitoring info before it is copied.
            if(request.ReturnActionLevelInfo)
            {
                UpdateMonitoringInfo();
            }

            // The cast requires MonitoringInfo to be a JobMonitoringInfo; callers receive a new
            // copy, not the live object.
            return new JobMonitoringInfo((JobMonitoringInfo)MonitoringInfo);
        }
        public static WorkflowEngine Create(WorkflowDocument2 document2, IFlowRuntimeContext context, string user)
        {
            // Reuses the context's job when present, so the engine and context share it.
            var job = MakeJob(document2, context, user);
            
            // The run starts with a null trace writer and the context's process id.
            var mInfo = new JobMonitoringInfo { TraceWriter = TraceWriter.Null, Id = context.ProcessId };
            var chainBuilder = new WorkflowChainBuilder(job, 0,  mInfo) { Document =  document2 };
            var flowChain = (WorkflowGraph)chainBuilder.Build(false);

            var dfBuilder = new DataflowChainBuilder(document2);
            var dfChain = dfBuilder.Build(false);
            // Every dataflow item is given the context's cancellation source.
            dfChain.AllItems.ForEach(item=> item.JobCancellationTokenSource = context.CancellationTokenSource);
            // Keeps an existing host and fills it from the context only when unset.
            job.Host ??= context.Host;
            return new WorkflowEngine(document2, flowChain, dfChain, mInfo, job); 
                
        }

        private static Job MakeJob(WorkflowDocument2 document2, IFlowRuntimeContext context, string user)
        {
            var job = context.Job;
            if (job is not null)
            {
                job.Name = document2.Name;
                job.UserInfo = GetUser(user, context);
            }
            else
            {
                job = new Job
                {
                    Name = document2.Name,
                    CancellationTokenSource = context.CancellationTokenSource,
                    UserInfo = GetUser(user, context)
                };
            }

            return job;
        }

        /// <summary>
        /// With no context the user is built from true; a blank user falls back to the job's user
        /// and then the document context's; any other name creates a named user.
        /// </summary>
        private static UserInfo GetUser(string user, IFlowRuntimeContext context)
        {
            if (context is null)
            {
                return new UserInfo(true);
            }
            
            if (string.IsNullOrWhiteSpace(user))
            {
                return context.Job?.UserInfo ?? context.DocumentContext?.UserInfo;
            }

            return new UserInfo(user);
        }
    }


    internal partial class WorkflowEngine
    {
        /// <inheritdoc />
        protected override void OnInitialize()
        {
            InitializeEngine();
        }

        /// <inheritdoc />
        protected override void OnStart()
        {
            StartEngine();
        }

        /// <summary>
        /// The flag makes Ended fire once at most, and only while a handler is attached;
        /// RaiseCompleted runs before Ended is invoked.
        /// </summary>
        protected void RaiseEndedEvent()
        {
            if (Ended is not null && !_EndedEventFired)
            {
                _EndedEventFired = true;
                RaiseCompleted();
                Ended?.Invoke(this, new FlowEngineEventArgs { ErrorInfo = MonitoringInfo.ErrorInfo, Engine = this });
            }
        }

        public void RaiseVerificationFailed(VerificationMessageList errors)
        {
            VerificationFailed?.Invoke(this, new FlowEngineEventArgs(errors));
        }

        private void RaiseTerminating()
        {
            JobTerminating?.Invoke(this, new FlowEngineEventArgs{ErrorInfo = MonitoringInfo.ErrorInfo});
        }
    }
}
