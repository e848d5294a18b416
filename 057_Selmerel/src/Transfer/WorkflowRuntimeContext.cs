/*
 * Gives a workflow step its runtime context by exposing the work item's document context, action,
 * monitoring info and shared resources. Host has no storage of its own: reading or writing it goes
 * to WorkItem.DocumentContext.Host, so the constructor must set WorkItem before it assigns the
 * host.
 */
using System.Diagnostics.CodeAnalysis;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public class WorkflowRuntimeContext : FlowRuntimeContextBase
{
    internal WorkflowRuntimeContext(IServerComponentHost host, WorkItem workItem, DocumentInstance instance, SharedPipelineResources sharedResources)
    {
        WorkItem = workItem;
        DocumentInstance = instance;
        MonitoringInfo = workItem.TaskMonitoringInfo;
        SharedResources = sharedResources;
        WorkItem.DocumentContext.Host = host;
    }

    public override IServerComponentHost? Host
    {
        get => WorkItem.DocumentContext.Host;
        set => WorkItem.DocumentContext.Host = value;
    }

    internal WorkItem WorkItem { get; }
    public override FlowDocumentContext DocumentContext => WorkItem.DocumentContext;
    public override FlowDocumentItemAction Action => WorkItem.Action;

    public override DocumentInstance DocumentInstance { get; }
}
