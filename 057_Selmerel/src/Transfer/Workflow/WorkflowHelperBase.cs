/*
 * Base for helpers that act on a workflow engine. Its properties forward to the engine, so helpers
 * read and replace engine state, such as the shared pipeline resources, without keeping copies of
 * their own. ProcessMessage does nothing by default, so subclasses handle only the workflow
 * messages they need.
 */
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal class WorkflowHelperBase : Processor, IMessageProcessor
{
    protected readonly WorkflowEngine Engine;

    public WorkflowHelperBase(WorkflowEngine context) => Engine = context;

    protected SharedPipelineResources SharedResources
    {
        get => Engine.SharedResources;
        set => Engine.SharedResources = value;
    }

    public override TraceWriter TraceWriter => Engine.TraceWriter;
    protected WorkflowMessagePump MessagePump => Engine.MessagePump;
    protected DataflowChain DataflowChain => Engine.DataflowChain;
    protected WorkflowGraph WorkflowChain => Engine.WorkflowChain;
    protected IServerComponentHost Host => Engine.Host;
    protected JobMonitoringInfoBase MonitoringInfo => Engine.MonitoringInfo;
    protected CancellationTokenSource CancellationTokenSource => Engine.CancellationTokenSource;
    protected DocumentInstance Instance => Engine.Instance;

    public virtual void ProcessMessage(WorkflowMessage message)
    {
    }
}
