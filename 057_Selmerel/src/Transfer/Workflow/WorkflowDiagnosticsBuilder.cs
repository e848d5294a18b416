/*
 * Gathers a snapshot of a workflow engine's state for diagnostics. BuildDiagnosticsInfo copies the
 * run options, the cancellation flag and the error info, and lets the engine's task manager add
 * the running items. It then converts every item in the workflow graph through the
 * CreateDiagnosticsInfo extension method. The two info classes are property bags that the builder
 * and the task manager fill.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowDiagnosticsBuilder
    {
        public WorkflowDiagnosticsBuilder(WorkflowEngine engine)
        {
            Engine = engine;
        }

        readonly WorkflowEngine Engine;
        public WorkflowEngineDiagnosticsInfo BuildDiagnosticsInfo()
        {
            // With no engine, an empty info is returned instead of failing.
            if (Engine == null)
            {
                return new WorkflowEngineDiagnosticsInfo();
            }

            var info = new WorkflowEngineDiagnosticsInfo
            {
                RunOptions = Engine.RunOptions,
                IsCancellationRequested = Engine.CancellationTokenSource.IsCancellationRequested,
                TaskErrorInfo = Engine.MonitoringInfo.ErrorInfo
            };
            // Running items come from the task manager and are added even when there is no
            // workflow chain.
            AddWorkItemsRunning(info);

            if (Engine.WorkflowChain == null)
            {
                return info;
            }

            foreach (var workItem in Engine.WorkflowChain.AllItems.Values.Select(item => item.CreateDiagnosticsInfo()))
            {
                info.AllItems.Add(workItem);
            }

            return info;
        }

        void AddWorkItemsRunning(WorkflowEngineDiagnosticsInfo info)
        {
            Engine.TaskManager.AddWorkItemsRunning(info);
        }
    }

    public class WorkflowEngineDiagnosticsInfo
    {
        public WorkflowRunOptions RunOptions { get; set; }
        public long ItemsRunningCount { get; set; }
        public bool TaskStartSuspended { get; set; }
        /// <summary>
        /// Lists start empty rather than null, so code filling the info can add to them directly.
        /// </summary>
        public List<WorkItemDiagnosticsInfo> ItemsStarted { get; set; } = new List<WorkItemDiagnosticsInfo>();
        public List<WorkItemDiagnosticsInfo> LoopsStarted { get; set; } = new List<WorkItemDiagnosticsInfo>();
        public List<WorkItemDiagnosticsInfo> AllItems { get; set; } = new List<WorkItemDiagnosticsInfo>();
        public bool IsCancellationRequested { get; set; }
        public ErrorInfo TaskErrorInfo { get; set; }
    }

    public class WorkItemDiagnosticsInfo : NamedBase
    {
        public JobStatus Status { get; set; }
        public bool IsDecision { get; set; }
        public bool IsLoop { get; set; }
        public bool IsOr { get; set; }
        public string ActionTemplate { get; set; }
        public int LoopPosition { get; set; }
        public WorkItemDiagnosticsInfo()
        {
        }
        public string OutboundObjectXml { get; set; }
        public long JobId { get; set; }
        public bool DecisionValue { get; set; }
        public string[] PendingDecisions { get; set; }
    }

    internal static class WorkItemExtensionMethods
    {
        /// <summary>
        /// Name, status, the item-kind flags and the action template are always filled.
        /// </summary>
        internal static WorkItemDiagnosticsInfo CreateDiagnosticsInfo(this WorkItem item)
        {
            var info = new WorkItemDiagnosticsInfo
            {
                Name = item.Name,
                Status = item.Status,
                IsDecision = item is WorkItemDecision,
                IsLoop = item is WorkItemLoop,
                IsOr = item is WorkItemOr,
                ActionTemplate = item.Action.ActionTemplateName,
            };

            // Processor details and the decision result are added only when the action's item data
            // is an IWorkflowItemData; any other item returns the base fields alone.
            if (item.Action.ItemData is not IWorkflowItemData dataflowAction)
            {
                return info;
            }

            item.AddProcessorDiagnosticsInfo(info);

            if (item is WorkItemDecision decisionItem)
            {
                // DecisionValue stays false for items that are not decisions.
                info.DecisionValue = decisionItem.DecisionResult;
            }

            return info;
        }
    }
}
