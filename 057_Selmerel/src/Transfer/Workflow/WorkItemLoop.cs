/*
 * Runs a loop action. Initialize clones the action, gives the item its own monitoring info and
 * builds a loop processor, a custom one when the item data can create it. That processor receives
 * the engine, this item, the prior loop position and, when an iterator is set, its dataflow chain
 * item. The processor's completion and unhandled exceptions become this item's completion. Loop
 * position and status are read back from a WorkflowLoopProcessor for diagnostics and saved state,
 * and completion messages from children of the loop processor are forwarded to it.
 */
using System;
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkItemLoop : WorkItem, IMessageProcessor
    {
        /// <summary>
        /// Set to a clone in Initialize. GetActionCopy clones it again so each caller gets its own
        /// copy, and Reset clears it.
        /// </summary>
        private FlowDocumentItemAction ActionToRun;
        /// <summary>
        /// When set, IsLoop is true and Initialize attaches the dataflow chain item with the same
        /// name to the processor.
        /// </summary>
        internal WorkItem LoopIterator;
        public WorkItemLoop(FlowDocumentContext context, FlowDocumentItemAction task):
           base (context, task, null)
        {
        }

        public bool IsLoop => LoopIterator is not null;

        public override string MetaName => Name;

        /// <summary>
        /// Is 0 when there is no prior state; the value is handed to the processor in Initialize.
        /// </summary>
        private int PriorLoopPosition => PriorState?.LoopPosition ?? 0;

        public int LoopCount
        {
            get
            {
                // Only loop processors report an iteration count, so before Initialize or after
                // Reset the count is 0.
                if (Processor is IWorkflowLoopProcessor workflowLoopProcessor)
                {
                    return workflowLoopProcessor.LoopIterationCount;                    
                }
                return 0;
            }
        }

        public override void Initialize(WorkflowEngine engine)
        {
            var context = engine.CreateContext(this);
            ActionToRun = CloneAction(Action);
            // The monitoring info is created before the processor exists; this override never
            // reads Processor.
            CreateMonitoringInfo(context);

            Processor = CreateLoopProcessor();
            
            Processor.UnhandledException += UpdateMonitoringInfoAndTerminate;
            // Completion goes straight to RaiseCompleted, without refreshing the info from the
            // processor as the base handler does. No Terminated handler is attached here.
            Processor.Completed += (o, e) => RaiseCompleted();
            Processor.Initialize();

            WorkflowLoopProcessorBase CreateLoopProcessor()
            {
                WorkflowLoopProcessorBase processor;
                // Item data that implements ICreatesLoopProcessor supplies the processor, which is
                // cast and must derive from WorkflowLoopProcessorBase.
                if (Action.ItemData is ICreatesLoopProcessor loopProcessorCreator)
                    processor = (WorkflowLoopProcessorBase)loopProcessorCreator.CreateLoopProcessor(context, Name);
                else
                    processor = new WorkflowLoopProcessor(context, Name);

                processor.Engine = engine;
                processor.LoopTask = this;
                processor.PriorLoopPosition = PriorLoopPosition;

                if (LoopIterator is not null)
                {
                    var chainItem = engine.DataflowChain.AllItems[LoopIterator.Name];
                    // The chain item receives the engine's shared resources before the processor
                    // holds it.
                    chainItem.SharedResources = engine.SharedResources;
                    processor.ChainItem = chainItem;
                }

                return processor;
            }
        }

        private FlowDocumentItemAction CloneAction(FlowDocumentItemAction action)
        {
            var clone = action.Clone();

            // Item data that needs an archive receives the document's archive; when the document
            // has no archive, it is left unset.
            if (action.ItemData is IRequiresArchiveForMetaData hasArchive && DocumentContext.Archive != null)
            {
                hasArchive.SetArchive(DocumentContext.Archive);
            }

            return clone;
        }

        internal FlowDocumentItemAction GetActionCopy()
        {
            return CloneAction(ActionToRun);
        }

        protected override void CreateMonitoringInfo(WorkflowRuntimeContext context)
        {
            // Unlike the base version, this never takes the processor's info, because Initialize
            // calls it before the processor exists.
            TaskMonitoringInfo = new TaskMonitoringInfo
            {
                Name = Name,
                TraceWriter = context.TraceWriter
            };
        }

        public override void AddProcessorDiagnosticsInfo(WorkItemDiagnosticsInfo info)
        {
            info.JobId = Processor?.TaskMonitoringInfo?.Id ?? 0;

            // A custom loop processor that does not derive from WorkflowLoopProcessor reports only
            // the job id.
            if (Processor is not WorkflowLoopProcessor loopProcessor)
            {
                return;
            }
            
            info.LoopPosition = loopProcessor.NextIndex;
            // Gathering diagnostics also copies the loop processor's status onto this item.
            Status = loopProcessor.Status;
        }
        
        protected override void OnTerminate()
        {       
            TaskMonitoringInfo ??= new LoopTaskMonitoringInfo(this);
            // With no error recorded the loop is marked AbortedByUser; if an error was set earlier
            // it becomes TerminatedDueToError. The status is set before the base termination and
            // RaiseCompleted so listeners see it.
            TaskMonitoringInfo.Status = TaskMonitoringInfo.ErrorInfo == null ? JobStatus.AbortedByUser : JobStatus.TerminatedDueToError;
            base.OnTerminate();
            RaiseCompleted();
        }

        public override void SaveProcessorState(WorkItemState state)
        {
            if (Processor?.TaskMonitoringInfo is not null)
            {
                state.JobId = Processor.TaskMonitoringInfo.Id;
            }
            if (Processor is WorkflowLoopProcessor loopProcessor)
            {
                // NextIndex is saved as LoopPosition, which PriorLoopPosition reads back on the
                // next Initialize.
                state.LoopPosition = loopProcessor.NextIndex;
                state.Status = loopProcessor.Status;
            }
        }

        /// <summary>
        /// Only TaskCompleted is handled; every other message type is ignored.
        /// </summary>
        public void ProcessMessage(WorkflowMessage message)
        {
            switch (message.MessageType)
            {
                case WorkflowMessageType.TaskCompleted:
                    //--the nested action completion is handled by the loop processor,
                    //--we only need to forward completion of child actions of loop processor
                    if (message.WorkItem?.Parent == Processor)
                    {
                        message.WorkItem?.Parent?.ProcessMessage(message);
                    }
                    break;
            }
        }

        public override void Reset()
        {
            base.Reset();

            Processor = null;
            ActionToRun = null;
        }
    }

    public class LoopTaskMonitoringInfo : TaskMonitoringInfo
    {
        public int ProcessedCount { get; set; }

        /// <summary>
        /// Copies the loop item's name and current status.
        /// </summary>
        internal LoopTaskMonitoringInfo(WorkItemLoop loop)
        {
            Name = loop.Name;
            Status = loop.Status;
        }
    }

}
