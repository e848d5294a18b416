/*
 * Represents a branch in the workflow. ProcessControl takes a decision saved in prior state, or
 * evaluates the condition through a DecisionProcessor, and stores the result in DecisionResult.
 * Only the branch that matches, TrueActions or FalseActions, is notified and offered as next
 * items, while a skipped decision notifies both branches. Initialize must run first, because it
 * keeps the engine, resolves the branch targets from the document's conditional links and creates
 * the processor.
 */
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkItemDecision : WorkItemControlFlow
    {
        /// <summary>
        /// Null until Initialize. Trace writing and resume updates check it for null, but
        /// evaluating the condition reads Engine.Instance unless prior state supplies a decision.
        /// </summary>
        private WorkflowEngine Engine;

        public WorkItem[] TrueActions { get; set; } = Array.Empty<WorkItem>();

        public WorkItem[] FalseActions { get; set; } = Array.Empty<WorkItem>();

        public WorkItemDecision(FlowDocumentContext context, FlowDocumentItemAction task)
            : base(context, task)
        {
            // Starts as Ready with info named after the action, so IsReadyToStart can hold once
            // the predecessors report, before any processor exists.
            TaskMonitoringInfo = new TaskMonitoringInfo() { Name = Action.Name};
            Status = JobStatus.Ready;
        }

        public bool DecisionResult { get; private set; }

        /// <summary>
        /// Yields nothing before every predecessor reports; after that it yields the false or true
        /// branch according to GetDecisionResult.
        /// </summary>
        protected override IEnumerable<WorkItem> NextItems => !AllPrecedingActionsCompleted
            ? Array.Empty<WorkItem>()
            : !GetDecisionResult()
                ? FalseActions
                : TrueActions;

        /// <summary>
        /// Sets the result without running ProcessControl. Status becomes Completed before
        /// RaiseCompleted so listeners see it.
        /// </summary>
        internal void SetDecision(bool value)
        {
            DecisionResult = value;
            Status = JobStatus.Completed;
            RaiseCompleted();
        }

        public override void NotifyFollowingTasks()
        {
            // A skipped decision reports to both branches so that neither waits forever on this
            // predecessor, and each follower records Skipped as this item's status.
            if (Status == JobStatus.Skipped)
            {
                TrueActions.ForEach(item => item.PrecedingItemCompleted(this));
                FalseActions.ForEach(item => item.PrecedingItemCompleted(this));
            }
            else if (DecisionResult)
            {
                TrueActions.ForEach(item => item.PrecedingItemCompleted(this));
            }
            else
            {
                FalseActions.ForEach(item => item.PrecedingItemCompleted(this));
            }
        }

        protected override void ProcessControl()
        {
            // A decision saved in prior state takes precedence over evaluating the condition
            // again; for example, PriorState.Decision true yields true without calling the
            // processor.
            var value = PriorState?.Decision ?? GetDecisionValue(Engine.Instance);
            Engine?.UpdateResumeInfo(this);

            WriteCompletedTraceEntry(value);

            DecisionResult = value;
        }

        private void WriteCompletedTraceEntry(bool value)
        {
            // For a decision named Check that returns false, the message reads "Check returned
            // False." followed by a carriage return and a line feed.
            var msg = $"{Name} returned {value}.\r\n";
            var traceEntry = new TraceItem(msg, TraceSeverity.Info)
            {
                ActionName = Name
            };

            Engine?.TraceWriter.Write(traceEntry);
        }

        private bool GetDecisionValue(DocumentInstance instance)
        {
            // The cast throws if Processor is not a DecisionProcessor; this class's Initialize
            // sets one.
            return ((DecisionProcessor)Processor).GetValue(instance);
        }

        private bool GetDecisionResult()
        {
            // When resuming with prior state and marked Skipped, the saved decision picks the
            // branch; otherwise the value computed in this run is used.
            return PriorState is not null && Status == JobStatus.Skipped ?
                PriorState.Decision : DecisionResult;
        }

        public override void UpdateMonitoringInfo()
        {
            // A skipped decision keeps its own info instead of taking the processor's, so Skipped
            // is not overwritten.
            if (Status == JobStatus.Skipped)
            {
                return;
            }
            base.UpdateMonitoringInfo();
        }

        public override void Initialize(WorkflowEngine engine)
        {
            Engine = engine;

            // Engine must be set first, because GetMappedName reads Engine.WorkflowChain while the
            // targets are resolved.
            SetFollowingActions(engine.WorkflowChain.AllItems);

            // base.Initialize is not called, so the action's CreateTaskProcessor and
            // CreateMonitoringInfo are not used, and the monitoring info stays as the constructor
            // set it.
            Processor = new DecisionProcessor(new WorkflowRuntimeContext(engine.Host, this, engine.Instance, engine.SharedResources)
            {
                ProcessId = engine.MonitoringInfo.Id,
                Job = Engine.Job
            },
            Action.ItemData as WorkflowItemDataDecision);
            Processor.Initialize();
             
        }

        internal void SetFollowingActions(Dictionary<string,WorkItem> allItems)
        {
            var flowDoc = DocumentContext.Document;

            // Keeps only links that start at this item, matched by name.
            var links = (from link in flowDoc.Links
                         where link.Start == Name
                         select link).ToArray();

            var trueLinks = from link in links
                            where link.LinkType == FlowDocumentLinkType.ConditionalTrue
                            select link;

            // Targets missing from allItems after name mapping are dropped instead of raising an
            // error.
            TrueActions = trueLinks.Where(item => allItems.ContainsKey(GetMappedName(item.End)))
                .Select(trueLink => allItems[GetMappedName(trueLink.End)]).ToArray();


            var falseLinks = from link in links
                             where link.LinkType == FlowDocumentLinkType.ConditionalFalse
                             select link;

            FalseActions = falseLinks.Where(item => allItems.ContainsKey(GetMappedName(item.End)))
                .Select(falseLink => allItems[GetMappedName(falseLink.End)]).ToArray();
        }

        private string GetMappedName(string name)
        {
            // Without an engine or a workflow chain, names are used as they are.
            if (Engine?.WorkflowChain == null) return name;

            // The first node of the name is looked up in ResolvedLoopSourceMap. When it is absent
            // the name is returned unchanged; otherwise node 0 is replaced by the mapped action
            // name.
            var firstNode = name.GetFirstNode('.');
            if (!Engine.WorkflowChain.ResolvedLoopSourceMap.TryGetValue(firstNode, out var actionName))
            {
                return name;
            }

            return name.ReplaceNode(0, actionName, '.');
        }
    }
}
