/*
 * Runs workflow loops: for each record it reads, a loop processor places the record in a document
 * instance and starts a WorkItem through the engine's message pump, with at most
 * DegreeOfParallelism items in flight. Completion of an item arrives through ProcessMessage.
 * ActionCompleted then counts it down and either starts the next record or, once records are
 * exhausted and nothing runs, raises completion. A terminated item ends the loop at once. Engine
 * and LoopTask must be set before starting, since they supply TaskManager, the options and the
 * referenced index. Parallel runs give each record its own DocumentInstance in a bag keyed by
 * iteration number.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.DataModel;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Gets its records from the loop iterator's action, run in a dataflow context that shares this
    /// workflow's resources and monitoring info.
    /// </summary>
    internal class WorkflowLoopProcessor(WorkflowRuntimeContext context, string name)
        : WorkflowLoopProcessorWithReader(context, name)
    {
        protected override IReader CreateReader()
        {
            var chainItemContext = new DataflowRuntimeContext(ChainItem, null)
            {
                SharedResources = Context.SharedResources,
                MonitoringInfo = Context.MonitoringInfo
            };

            // The iterator's processor must be an IReader; any other type throws
            // InvalidCastException.
            var reader = (IReader)LoopTask.LoopIterator.Action.CreateProcessor(chainItemContext);
            return reader;
        }

        /// <summary>
        /// Unlike the base reader class, which hands out LoopTask.Action itself, this gives each
        /// item the result of GetActionCopy.
        /// </summary>
        protected override FlowDocumentItemAction GetActionToRun() => LoopTask.GetActionCopy();

        protected override void StartTask()
        {
            try
            {
                if (TaskManager == null)
                {
                    throw new InvalidOperationException("TaskManager is null");
                }

                // With a degree of 4 this makes four StartNextTask calls, and each completion
                // later starts one more. Slots left after the records run out are skipped through
                // NoMoreStarts.
                var startCount = LoopOptions?.DegreeOfParallelism ?? 1;
                for (var _ = 0; _ < startCount; _++)
                {
                    if (NoMoreStarts)
                    {
                        continue;
                    }

                    StartNextTask(null);
                }
            }
            catch (Exception ex)
            {
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Holds the state shared by all loop kinds. Subclasses supply MoveToNextRecord and
    /// GetActionToRun, and may filter values or observe item starts and completions.
    /// </summary>
    internal abstract class WorkflowLoopProcessorBase : TaskProcessorBase, IWorkflowLoopProcessor, IMessageProcessor
    {
        protected bool SkipMapping;
        protected readonly DocumentInstance Instance;
        /// <summary>
        /// Position of the iterator's referenced object in the document meta, set by the LoopTask
        /// setter; records are stored and read at this index.
        /// </summary>
        protected int LoopSourceReferencedIndex;
        protected WorkflowRuntimeTaskManager TaskManager;
        internal DataflowChainItemBase ChainItem;
        /// <summary>
        /// Items started but not yet completed; changed only through Interlocked.
        /// </summary>
        private int CurrentlyRunningCount;
        /// <summary>
        /// Set when records run out or an item terminates; after that, completions only check
        /// whether the loop has finished.
        /// </summary>
        protected bool NoMoreStarts;
        internal int PriorLoopPosition;
        private int _loopIterationCount;
        private WorkItemLoop _loopTask;
        private WorkflowEngine _engine;
        protected WorkflowLoopOptions LoopOptions;

        private readonly ConcurrentDictionary<Guid, WorkItem> _runningItems =
            new ConcurrentDictionary<Guid, WorkItem>();

        public Guid Id { get; } = Guid.NewGuid();
        protected LoopDocumentInstanceBag InstanceBag = new LoopDocumentInstanceBag();
        /// <summary>
        /// -1 until a record is read; MoveToResumeIndex resets it to 0 when resuming from a prior
        /// state.
        /// </summary>
        public int NextIndex = -1;

        protected WorkflowLoopProcessorBase(WorkflowRuntimeContext context, string name) 	: base(context, name)
        {
            Instance = context.DocumentInstance;
        }

        /// <summary>The workflow context the loop was created with.</summary>
        protected new WorkflowRuntimeContext Context => (WorkflowRuntimeContext)base.Context;

        protected WorkflowMessagePump MessagePump => Engine.MessagePump;
        /// <summary>
        /// Setting the engine also takes its TaskManager, whose absence makes StartTask and
        /// ActionCompleted throw.
        /// </summary>
        public WorkflowEngine Engine
        {
            get => _engine;
            set
            {
                _engine = value;
                TaskManager = value.TaskManager;
            }
        }

        /// <summary>
        /// Parallel runs look up the per-iteration instance here. An unknown key, always the case
        /// in serial runs, falls back to the shared instance.
        /// </summary>
        public DocumentInstance GetInstance(string key)
        {
            if (InstanceBag.Instances.TryGetValue(key, out var documentInstance)) return documentInstance;
            return Instance;
        }

        public WorkItemLoop LoopTask
        {
            get => _loopTask;
            // Needs Context.DocumentInstance.Meta to resolve the iterator name into
            // LoopSourceReferencedIndex.
            set
            {
                _loopTask = value;
                if (value.LoopIterator?.Name != null)
                {
                    LoopSourceReferencedIndex = Context.DocumentInstance.Meta.GetReferencedIndex(value.LoopIterator.Name);
                }

                PriorLoopPosition = value.PriorState?.LoopPosition ?? 0;
                TaskMonitoringInfo = new LoopTaskMonitoringInfo(value);
                LoopOptions = value.LoopOptions ?? new WorkflowLoopOptions();
                // RunItemsInParallel false with a degree of 8 gives 1, and true with 0 also gives
                // 1. The options object taken from LoopTask is changed in place.
                if (!LoopOptions.RunItemsInParallel || LoopOptions.DegreeOfParallelism <= 0)
                {
                    LoopOptions.DegreeOfParallelism = 1;
                }
            }
        }

        public int LoopIterationCount => _loopIterationCount;
        int IWorkflowLoopProcessor.LoopIterationCount => LoopIterationCount;

        protected override void StartTask()
        {
            try
            {
                if (TaskManager == null)
                {
                    throw new InvalidOperationException("TaskManager is null");
                }

                StartNextTask(null);
            }
            catch (Exception ex)
            {
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                throw;
            }
        }

        /// <summary>
        /// prevTask is null for the first starts; after that it is the item that just completed.
        /// </summary>
        protected void StartNextTask(WorkItem prevTask)
        {
            try
            {
                if (!ShouldContinue(prevTask))
                {
                    return;
                }

                var actionToRun = GetNextItemToRun();
                if (actionToRun != null)
                {
                    RunItem(actionToRun);
                    return;
                }

                // With nothing left to run, completion is raised here only if no item is running;
                // otherwise the last ActionCompleted raises it.
                NoMoreStarts = true;
                if (CurrentlyRunningCount == 0)
                {
                    RaiseCompleted();
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown: the loop's own work item is marked terminated and its
                // completion is announced to the engine.
                var workItem = Context.WorkItem;
                workItem.Status   = workItem.TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
                workItem.TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                Engine.AnnounceTaskCompletion(workItem, workItem.TaskMonitoringInfo.ErrorInfo);
            }
        }

        private void RunItem(FlowDocumentItemAction action)
        {
            // Incremented before the name is built, so items are named _1, _2 and so on. A
            // parallel reader stored this record's instance under the same number, which
            // DisposeLoopInance later parses back out.
            Interlocked.Increment(ref _loopIterationCount);

            if (LoopTask.LoopIterator != null)
            {
                var iteratorChainItem = Engine.DataflowChain.AllItems[LoopTask.LoopIterator.Name];

                // Runs before every item, so non-task items after the iterator are processed once
                // per record.
                ProcessDanglingItems(iteratorChainItem);
            }
            
            var item = new WorkItem(Engine.DocumentContext, action, this)
            {
                SkipMapping = this.SkipMapping
            };
            item.Name = $"{item.Name}_{_loopIterationCount}";
            // Counted before StartTask and tracked after it; ActionCompleted decrements for each
            // started item.
            Interlocked.Increment(ref CurrentlyRunningCount);
            Engine.MessagePump.StartTask(item);
            _runningItems.TryAdd(item.Id, item);
            OnItemStarted(item);
        }
        
        protected virtual void OnItemStarted(WorkItem item)
        {
        }
        
        /// <summary>
        /// Each non-task item that follows the iterator and is mapped from it, directly or through
        /// single-processor chain items, is processed with a dataflow task whose values are the
        /// shared Instance.
        /// </summary>
        private void ProcessDanglingItems(DataflowChainItemBase chainItem)
        {
            void ProcessNonTaskItem(DataflowChainItem following)
            {
                var virtualTask = new DataflowTask();
                virtualTask.SetValues(Instance, Instance, null);
                following.Process(virtualTask); // process non-task item (e.g. Delimiter after Splitter)
            }

            bool AreMapped(IProcessor from, DataflowChainItemBase to)
            {
                // FindChainItem returns null for unknown names and for items that are not single
                // processors, which ends that branch of the search.
                foreach (var map in to.Maps)
                {
                    if (map.TopStartNode == from.Name)
                    {
                        return true;
                    }

                    // Each map that leads to a known single-processor item is followed; later maps
                    // are checked when the recursion finds no mapping.
                    var follow = FindChainItem(map.TopStartNode); // chain item from which this following item is mapped
                    if (follow != null && AreMapped(from, follow)) // check if it is mapped down the line
                    {
                        return true;
                    }
                }

                return false;
            }

            foreach (DataflowChainItem followingChainItem in chainItem.FollowingSetProcessors)
            {
                if (AreMapped(chainItem, followingChainItem) && !followingChainItem.IsWorkflowTask)
                {
                    ProcessNonTaskItem(followingChainItem);
                }
            }
        }

        public override void UpdateMonitoringInfo(bool forceUpdate = false)
        {
            base.UpdateMonitoringInfo(forceUpdate);
            var monitoringInfo = (LoopTaskMonitoringInfo)TaskMonitoringInfo;
            // Counts started iterations, so items still running are included.
            monitoringInfo.ProcessedCount = LoopIterationCount;
        }

        private void ActionCompleted(WorkItem item)
        {
            if (TaskManager == null)
            {
                throw new InvalidOperationException("TaskManager is null");
            }

            Interlocked.Decrement(ref CurrentlyRunningCount);
            _runningItems.TryRemove(item.Id, out _);
            // A terminated item stops the loop at once, copying its status and error and raising
            // completion even while other items still run.
            if (item.Status.HasTerminated())
            {
                NoMoreStarts = true;
                TaskMonitoringInfo.ErrorInfo = item.TaskMonitoringInfo.ErrorInfo;
                TaskMonitoringInfo.Status = item.TaskMonitoringInfo.Status;
                RaiseCompleted();
                return;
            }
            // Items that did not terminate reach OnItemCompleted before the next record is
            // started.
            OnItemCompleted(item);

            if (!NoMoreStarts)
            {
                StartNextTask(item);
                return;
            }

            if (CurrentlyRunningCount == 0)
            {
                RaiseCompleted();
            }
        }

        protected virtual void OnItemCompleted(WorkItem item)
        {
        }

        /// <summary>
        /// The reader class keeps reading while this returns true, so skipped records never become
        /// items.
        /// </summary>
        protected virtual bool SkipThisItem(object itemValue)
        {
            return false;
        }

        protected virtual FlowDocumentItemAction GetNextItemToRun()
        {
            if (!MoveToNextRecord())
            {
                return null;
            }
            var action = GetActionToRun();
            return action;
        }

        protected abstract bool MoveToNextRecord();
        protected abstract FlowDocumentItemAction GetActionToRun();

        private bool ShouldContinue(WorkItem prevItem)
        {
            if (IsTerminating)
            {
                return false;
            }

            if (prevItem == null)
            {
                return true;
            }

            // An errored or aborted previous item copies its status into the loop, and no new item
            // is started; NoMoreStarts is left unchanged.
            if (prevItem.Status == JobStatus.TerminatedDueToError || prevItem.Status == JobStatus.AbortedByUser)
            {
                TaskMonitoringInfo.ErrorInfo = prevItem.ErrorInfo;
                TaskMonitoringInfo.Status = prevItem.Status;
                return false;
            }

            return true;
        }

        protected IDataObject GetCurrentDataObject(DocumentInstance instance = null)
        {
            instance ??= Instance;
            if (instance.IsReferencedNull(LoopSourceReferencedIndex))
            {
                return null;
            }
            
            var dataObject = instance.GetReferenced(LoopSourceReferencedIndex);
            return dataObject;
        }

        protected object GetCurrentValue(DocumentInstance instance = null)
        {
            var dataObject = GetCurrentDataObject(instance);

            // Reads the first element of the record: a record with elements Name and Age gives
            // Name's value, and one with no elements gives null.
            return dataObject is null || dataObject.Meta.Elements.Count == 0 ? null : dataObject.GetValue(0);
        }

        /// <summary>
        /// Resumes by reading and discarding records up to PriorLoopPosition; with 3 it reads three
        /// records and traces that 3 were skipped. If the reader runs out sooner, the loop stops
        /// early.
        /// </summary>
        protected void MoveToResumeIndex()
        {
            if (LoopTask.PriorState == null)
            {
                return;
            }

            NextIndex = 0;
            while (NextIndex < PriorLoopPosition)
            {
                if (!MoveToNextRecord())
                {
                    break;
                }
            }

            if (NextIndex != 0)
            {
                var message = string.Format(Localizable.Messages.FirstP0ItemsInTheLoopWereSkipped_TheseItemsWereCompletedInAPriorRun.Text, NextIndex);
                Context.AddTrace(message, TraceSeverity.Info);
            }
        }

        public virtual void ProcessMessage(WorkflowMessage message)
        {
            var messageType = message.MessageType;
            if (messageType == WorkflowMessageType.TaskCompleted)
            {
                // Only TaskCompleted messages for items whose Parent is this loop are handled; all
                // other messages are ignored.
                if (message.WorkItem.Parent == this)
                {
                    ActionCompleted(message.WorkItem);
                }
            }
        }

        void IWorkflowLoopProcessor.DisposeLoopInance(INamed workItem) => DisposeLoopInance(workItem);
        void IMessageProcessor.ProcessMessage(WorkflowMessage message) => ProcessMessage(message);

        /// <summary>
        /// An item named "Action_3" gives key "3", which removes the instance the reader added for
        /// that iteration. A name without '_' is used whole, because LastIndexOf returns -1.
        /// </summary>
        private void DisposeLoopInance(INamed workItem)
        {
            var workItemId = workItem.Name;
            var key = workItemId.Substring(workItemId.LastIndexOf('_') + 1);
            InstanceBag.RemoveInsance(key);
        }

        private DataflowChainItemBase FindChainItem(string actionMappedFrom)
        {
            var index = Engine.DataflowChain.AllItems.IndexOf(actionMappedFrom);
            if (index < 0)
            {
                return null;
            }

            var chainItem = Engine.DataflowChain.AllItems[index];
            if (!chainItem.IsSingleProcessor)
            {
                return null;
            }

            return chainItem;
        }
    }

    /// <summary>
    /// Thread-safe store of per-iteration document instances; adding under an existing key replaces
    /// the earlier instance.
    /// </summary>
    internal class LoopDocumentInstanceBag
    {
        public void AddInstance(DocumentInstance instance, string key)
        {
            Instances[key] = instance;
        }

        internal  void RemoveInsance(string key)
        {
            Instances.TryRemove(key, out _);
        }
        public ConcurrentDictionary<string, DocumentInstance> Instances { get; private set; } = new ConcurrentDictionary<string, DocumentInstance>();
    }

    internal abstract class WorkflowLoopProcessorWithDataModelDependencyGraph(
        WorkflowRuntimeContext context,
        DataModelOperationsContextBase dmContext,
        string name)
        : WorkflowLoopProcessorBase(context, name)
    {
        private readonly DataModelOperationsContextBase _dmContext = dmContext;
        private DataModelDependencyGraphForLoopProcessor _dependencyGraph;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The dependency graph is built only when the operations context has a data model;
            // otherwise the field stays null.
            if (_dmContext.DataModel != null)
            {
                _dependencyGraph =
                    new DataModelDependencyGraphForLoopProcessor(_dmContext.DataModel, _dmContext.GetEntities());
            }
        }
    }

    /// <summary>
    /// Run state of one entity in the dependency graph, starting as Pending with JobId -1.
    /// </summary>
    internal class LoopRuntimeInfo
    {
        public JobStatus Status { get; set; } = JobStatus.Pending;

        public long JobId { get; set; } = -1;

        public ErrorInfo ErrorInfo { get; set; }
    }

    internal class DataModelDependencyGraphForLoopProcessor : DataModelDependencyGraph<LoopRuntimeInfo>
    {
        public DataModelDependencyGraphForLoopProcessor(IDataModel dataModel, IEnumerable<string> entities) :
            base(dataModel, entities)
        {
        }

        protected override LoopRuntimeInfo CreateRuntimeInfo()
        {
            return new LoopRuntimeInfo();
        }

        /// <summary>
        /// An entity is ready when it has not run and all its dependencies have run; an entity with
        /// no dependencies is ready at once. With B depending on A, only A is ready at first, and B
        /// becomes ready once A has run.
        /// </summary>
        public IEnumerable<string> GetEntitiesReadyToRun()
        {
            return Entities
                .Where(e => IsReadyToRun(e.Key))
                .Select(e => e.Key);
        }

        private bool IsReadyToRun(string entityName)
        {
            var entity = Entities[entityName];
            if (!entity.Data.Status.HasRun())
            {
                return entity.DependsOn.All(dep => dep.Value.Data.Status.HasRun());
            }

            return false;
        }
    }

    internal abstract class WorkflowLoopProcessorWithReader : WorkflowLoopProcessorBase
    {
        private IReader Reader;

        protected WorkflowLoopProcessorWithReader(WorkflowRuntimeContext context, string name) : base(context, name)
        {
        }

        protected abstract IReader CreateReader();

        /// <summary>
        /// The reader is initialized before MoveToResumeIndex, since resuming reads records. Errors
        /// are reported and then rethrown.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            try
            {
                Reader = CreateReader();
                Reader.Terminated += Reader_Terminated;
                Reader.Completed += Reader_Completed;
                Reader.UnhandledException += (_, info) => { RaiseUnhandledException(info); };
                Reader.Initialize();
                MoveToResumeIndex();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
                throw;
            }
        }

        private void Reader_Completed(object sender, EventArgs e)
        {
            TaskMonitoringInfo.Status = JobStatus.Completed;
        }

        private void Reader_Terminated(object sender, UnhandledErrorEventArgs e)
        {
            // A termination without error info counts as an abort by the user. An error already
            // recorded is kept in place of the new one.
            TaskMonitoringInfo.Status = e.ErrorInfo == null ? JobStatus.AbortedByUser : JobStatus.TerminatedDueToError;
            if (TaskMonitoringInfo.ErrorInfo == null)
            {
                TaskMonitoringInfo.ErrorInfo = e.ErrorInfo;
            }
        }

        /// <summary>
        /// Every item of this loop gets the same LoopTask.Action object.
        /// </summary>
        protected override FlowDocumentItemAction GetActionToRun() => LoopTask.Action;

        protected override void OnClose()
        {
            Reader?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            Reader?.Terminate();
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Reader?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads until a record is not skipped; a null record means the end, closes the reader and
        /// returns false.
        /// </summary>
        protected override bool MoveToNextRecord()
        {
            object currentValue;
            do
            {
                var record = Reader.Process();
                if (record == null)
                {
                    Reader.Close();
                    return false;
                }

                var monitoringInfo = (LoopTaskMonitoringInfo)TaskMonitoringInfo;
                // Pre-increment makes the first record 0, or 1 after a resume that reset NextIndex
                // to 0.
                monitoringInfo.NormalProgress = (++NextIndex).ToString();
                DocumentInstance childInstance;
                if (LoopOptions?.DegreeOfParallelism > 1)
                {
                    childInstance = new DocumentInstance(Instance.Document, Instance.Document.MapStartMeta);
                    // The key is the count before RunItem increments it; before the third item the
                    // count is 2, so the key is "3", matching the item name suffix _3.
                    InstanceBag.AddInstance(childInstance, (LoopIterationCount + 1).ToString());
                }
                else
                {
                    // In serial runs the shared instance is reused, and each record overwrites the
                    // previous one at the referenced index.
                    childInstance = Instance;
                }
                childInstance.SetReferenced(record, LoopSourceReferencedIndex);
                currentValue = GetCurrentValue(childInstance);
                
            } while (SkipThisItem(currentValue));

            return true;
        } 
    }
}
