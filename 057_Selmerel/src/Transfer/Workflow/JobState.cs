/*
 * Holds the persisted state of a workflow job. WorkflowState keeps one WorkItemState per item name
 * in Actions and hands itself to JobDataPersister under a submission id. UpdateItemState decides
 * for each item whether to keep the state recorded by an earlier run or to take a new snapshot of
 * the item. AddOrReplace keeps item names unique while several threads update the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow;

[Serializable]
[XmlInclude(typeof(WorkflowState))]
public class JobStateBase
{
    public long JobId { get; set; }
    public string Name { get; set; }
}

[Serializable]
public class WorkflowState : JobStateBase
{
    public WorkItemStateList Actions { get; } = new();

    public void SaveState(IServerComponentHost host, Guid jobSubmissionId, string serverName)
    {
        try
        {
            var dataPersister = new JobDataPersister(host.DbInfo);
        
            // CPException from the persister is rethrown as TransferException with the same
            // message, so callers deal with one exception type.
            dataPersister.SaveResumeInfo(jobSubmissionId, this);
        }
        catch (CPException ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    internal void UpdateItemState(WorkItem item)
    {
        // The prior state is reused when it had completed, or when the item is skipped now but had
        // run or terminated before. For example, a skipped item whose prior state was Completed
        // keeps that Completed entry instead of being stored as Skipped. Every other case,
        // including an item with no prior state, stores a new snapshot.
        var newItemState = item.PriorState != null &&
                           (item.PriorState.Status == JobStatus.Completed
                            || WasSkippedThisTimeAndHadStateLastTime(item))
            ? item.PriorState
            : new WorkItemState(item);

        Actions.AddOrReplace(newItemState);
    }

    private bool WasSkippedThisTimeAndHadStateLastTime(WorkItem item)
    {
        if (item.PriorState is null || item.Status != JobStatus.Skipped)
        {
            return false;
        }
        
       // A skip only keeps the old entry when that entry records an actual run or termination.
       return item.PriorState.Status.HasRun() || item.PriorState.Status.HasTerminated();
    }
}

[Serializable]
public class WorkItemState : NamedBase
{
    public WorkItemState() { }

    public List<string> PrecedingNoDecisions = new();

    /// <summary>
    /// Builds a snapshot from a live item: name, status and, for decision items, the decision
    /// outcome.
    /// </summary>
    internal WorkItemState(WorkItem item)
    {
        Name = item.Name;
        Status = item.Status;

        if (item is WorkItemDecision decision)
        {
            Decision = decision.DecisionResult;
        }

        var itemData  =  (IWorkflowItemData)item.Action.ItemData ;

        if (itemData is not WorkflowItemDataStartFlowJobBase && itemData.OutboundType != null && item.IsCompleted)
        {
            var d = item.TaskMonitoringInfo;
        }
        
        // The item then writes its own processor-specific values into this state.
        item.SaveProcessorState(this);
    }

    public JobStatus Status { get; set; }
    public int LoopPosition { get; set; }
    public string OutboundObjectXml { get; set; }
    public long JobId { get; set; }
    public bool Decision { get; set; }

    /// <summary>
    /// Rebuilds the item's output object from the stored XML, using the item data's outbound type;
    /// returns null when no output XML was stored.
    /// </summary>
    public object GetOutput(IWorkflowItemData itemData)
    {
        return OutboundObjectXml != null
            ? XmlConverter.XmlToClassObject(OutboundObjectXml, itemData.OutboundType)
            : null;
    }
}

[Serializable]
public class WorkItemStateList : NamedObjectList<WorkItemState>
{
    private readonly object _Locker = new();

    /// <summary>
    /// A name that is already present is replaced by removing it and appending the new entry, so a
    /// replaced entry moves to the end of the list.
    /// </summary>
    public void AddOrReplace(WorkItemState item)
    {
        lock (_Locker)
        {
            var index = IndexOf(item.Name);

            if (index < 0)
            {
                Add(item);

                return;
            }

            RemoveAt(index);
            Add(item);
        }
    }
}
