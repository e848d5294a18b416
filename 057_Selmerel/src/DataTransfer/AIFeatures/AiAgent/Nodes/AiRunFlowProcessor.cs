/*
 * Starts a child job for an AI agent node and can wait for it to finish. ProcessNode builds a
 * runtime context and gathers input values from the node's "Input" session state. It wraps those
 * into the job's inbound parameters, creates the job with RunflowJobCreator and queues it through
 * the host. When waiting is enabled, the processor registers as a task subscriber and also reads
 * the job's stored monitoring info. Both routes feed one TaskCompletionSource through
 * OnTaskExecuted, and the awaited result becomes the node's output state via CreateOutput.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

internal abstract class AiRunFlowProcessor : AiAgentNodeProcessor, ITaskProcessor, ITaskSubscriber
{
    /// <summary>
    /// Created for a run that waits. While it is null, OnTaskExecuted does nothing, so
    /// notifications for non-waiting runs are dropped.
    /// </summary>
    private TaskCompletionSource<IJobMonitoringInfo> _jobCompletionSource;

    /// <summary>
    /// Stays zero until the job is queued, and remains zero when there is no host.
    /// </summary>
    public long ProcessId { get; private set; }
    public AiAgentSession Session { get; private set; }
    public ITaskMonitoringInfo TaskMonitoringInfo { get; private set; }
    protected abstract WorkflowItemDataStartJobBase ItemData { get; }

    protected AiRunFlowProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
    {

    }

    public event EventHandler<EventArgs> Started;

    protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
    {
        // The host may be null. In that case the job is created but never queued, and the method
        // returns before Started fires or the node is listed as active.
        var host = session.Context.Job.Host;
        Session = session;

        var context = new AiFlowRuntimeContext(Context.Document, Context.MonitoringInfo, Context.GetNode(Node.Name))
        {
            Job = Context.Job,
            ProcessId = session.GetProcessContext().JobId
        };
        
        var values = new ObjectPathDictionary<object>();
        // Inbound values are gathered only when the state is a DynamicDataObject whose "Input" is
        // a DynamicDataObject with an underlying object. Otherwise the job starts without wrapped
        // inputs.
        if (session.Context.State[Node.Name] is DynamicDataObject state)
        {
            var input = state["Input"];
            if (input is DynamicDataObject ddo)
            {
                var cDataObject = ddo.UnderlyingObject;
                if (cDataObject != null)
                {
                    foreach (var kv in cDataObject.NameValues)
                    {
                        //Only add direct properties of the Ai wrapper class to the values dictionary
                        //The wrapper class would have the same meta as the first parent bound object since it is what the link layout is built on.
                        var path = ObjectPath.GetPathForObject(cDataObject.Meta.GetTop(), cDataObject.Meta);

                        if (path != null && kv.Value != null)
                        {
                            // AddIfNotPresent keeps the first value for a path, and null values
                            // are never added.
                            values.AddIfNotPresent(new ObjectPath(path, kv.Key), kv.Value);
                        }
                    }

                    var dataobject = session.GetState(Node.Name);
            
                    if (dataobject != null)
                    {
                        // The input's first field is overwritten with the target file path. The
                        // input then becomes the first referenced object of the state record,
                        // which WrapInbound maps onto the job's inbound parameters.
                        var recordObject = new RecordObject(dataobject);
                        var fieldObject = new RecordObject(cDataObject);
                        fieldObject[0] = ItemData.FilePath;
                        recordObject.Referenced[0] = fieldObject;

                        WorkflowInputOutputHelper.WrapInbound(ItemData, recordObject, values, context);
                    }
                }
            }
        }

        var job = RunflowJobCreator.CreateJob(context, ItemData);
        // The trace file, trace level and parent id are copied from the running agent job. The
        // child job then writes to the same trace and records the agent job as its parent.
        job.TraceFilePath = Context.Job.TraceWriter.FilePath;
        job.TraceLevel = Context.Job.TraceWriter.TraceLevel;
        job.ParentId = Context.JobId;

        if (host == null)
            return;

        ProcessId = host.StartJobViaQueueMessage(job);

        // Subscribers are keyed by ProcessId, so registration follows the start. A job that ended
        // before it found no subscriber; its stored state completes the wait instead.
        var waitForExecution = Node.ItemData is IHasWaitForExecution iType && iType.WaitForExecution;
        if (waitForExecution)
        {
            // A new completion source is created before registering, so a notification arriving
            // during registration already has something to complete.
            _jobCompletionSource = new TaskCompletionSource<IJobMonitoringInfo>();
            host.TaskNotifier.RegisterSubscriber(this);
            // When Proxy is null, only a notification can end the wait. The request asks for
            // action-level info and the last 50 trace items.
            var info = host.Proxy?.GetJobMonitoringInfo(new MonitoringRequestInfo { ProcessId = ProcessId, ReturnActionLevelInfo = true,
                TraceFilter = new TraceItemFilter { JobId = ProcessId, Orientation = FilterOrientation.End, MaxItems = 50 } });
            if (info != null && info.Status.HasRun())
                OnTaskExecuted(info.Status, info);
        }
        
        // Started fires, and the node is listed as active, before any waiting, so observers see it
        // while the child runs. TryAdd leaves any existing entry with the same node name.
        Started?.Invoke(this, EventArgs.Empty);
        session.AiFlowProcess?.ActiveItems.TryAdd(Node.Name, this);

        if (waitForExecution)
        {
            // There is no timeout. The await ends only when a notification or the stored status
            // supplies a result.
            var jobMonitoringInfo = await _jobCompletionSource.Task;

            host.TaskNotifier.UnregisterSubscriber(this);
            
            // A null result, or an output that is not a CDataObject, leaves the node's state
            // unchanged.
            if (jobMonitoringInfo == null)
                return;
            
            var output = ItemData.CreateOutput(jobMonitoringInfo);

            if (!(output is CDataObject cDataObject))
                return;

            session.SetNodeState(cDataObject, Node.Name);
        }
    }

    /// <summary>
    /// Does nothing. The job's result reaches this processor only through OnTaskExecuted.
    /// </summary>
    public void UpdateMonitoringInfo(bool forceUpdate = false)
    {
    }

    /// <summary>
    /// TrySetResult keeps only the first result, so a notification arriving after the stored state
    /// already completed the wait is ignored.
    /// </summary>
    public void OnTaskExecuted(JobStatus status, IJobMonitoringInfo info)
    {
        // The status argument is not used; only the monitoring info is passed on to the waiting
        // ProcessNode.
        _jobCompletionSource?.TrySetResult(info);
    }
}
