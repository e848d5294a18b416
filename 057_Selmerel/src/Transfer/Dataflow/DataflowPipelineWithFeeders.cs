/*
 * Runs a dataflow chain in which starting reader items are driven by record feeders, while other
 * starting items run once as single tasks, and decides when the run is finished. StartPipeline
 * starts a back-off timer, starts the set actions and feeders in parallel, and then runs the
 * non-reader starters. Tasks finished by items come back through item_TaskCompleted: a task from
 * the output action goes to ReturnRecord subscribers, and any other task goes on to the task
 * runner. Each timer tick calls ManagePipelineState under a lock, which waits for feeders and
 * starters, signals end of input and closes the pipeline once no item is left incomplete.
 * Cancellation or termination seen on a tick leads to OnTerminate instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    internal class DataflowPipelineWithFeeders : DataflowPipelineBase, ITransferPipeline
    {
        /// <summary>
        /// Created in StartPipeline. Its ticks drive ManagePipelineState, and it is disposed when
        /// the pipeline closes or terminates.
        /// </summary>
        private BackOffTimer? Timer;
        /// <summary>
        /// Set only for cloud deployments, so every use is null-conditional.
        /// </summary>
        private PipelineMemoryTracker? _memoryTracker;

        /// <summary>
        /// Number of non-reader starter tasks now running, changed with Interlocked. State checks
        /// stay idle until it is zero.
        /// </summary>
        private Int32 TasksInProgress;
        /// <summary>
        /// Counted up and down around each starter task, and cleared by OnReset.
        /// </summary>
        private int NonReaderStartersPending;
        /// <summary>
        /// Set in StartPipeline's finally block even when start fails, because ManagePipelineState
        /// will not act until it is true.
        /// </summary>
        private bool IsStartCompleted;
        /// <summary>
        /// Caches the moment all feeders have reported completion, so AllFeedersCompleted stops
        /// rescanning them.
        /// </summary>
        private bool _FeedersDone;

        /// <summary>
        /// Makes Stop act at most once per run. OnReset clears it.
        /// </summary>
        private bool _StopRequested;

        /// <summary>
        /// Serializes ManagePipelineState so that overlapping timer ticks cannot close the pipeline
        /// twice.
        /// </summary>
        private readonly Object Locker = new Object();

        /// <summary>
        /// Holds one slot per reader starting item. A slot stays null if building its feeder
        /// failed, which is why uses filter nulls. The array starts empty, so a chain with no
        /// readers counts as having its feeders complete.
        /// </summary>
        private RecordFeeder[] FlowFeeders = [];

        protected DataflowPipelineWithFeeders() {}

        /// <summary>
        /// On each tick, a terminating or cancelled job is terminated; otherwise the args go to the
        /// state checks, which may set Reset on them.
        /// </summary>
        protected virtual void TimerElapsed(Object sender, BackoffTimerEventArgs args)
        {
            if (IsTerminating || JobCancellationTokenSource!.IsCancellationRequested)
            {
                OnTerminate();
            }
            else ManagePipelineState(args);
        }

        protected override void InitializePipeline()
        {
            base.InitializePipeline();

            // Feeders are built only when there are starting items and initialization has neither
            // begun terminating nor recorded an error.
            if (Chain.StartingItems.Count > 0 && !IsTerminating && ErrorInfo == null)
            {
                InitializeFeeders();
            }
        }

        protected override void InitializeItem(DataflowChainItemBase item)
        {
            // The output action item and every non-feeder item report finished tasks here; feeder
            // items are not subscribed. The subscription happens even when cancellation skips
            // Initialize.
            if(item is DataflowChainItem chainItem)
                if (item.Action == OutputAction || !IsFeeder(item))
                    chainItem.TaskCompleted += item_TaskCompleted;

            if (!Cancel.IsCancellationRequested)
                item.Initialize(SharedResources, MonitoringInfo);
        }

        /// <summary>
        /// Raised with each record that finishes at the output action, and with the output item's
        /// context data during singleton preview.
        /// </summary>
        public event EventHandler<ReturnRecordEventArgs>? ReturnRecord;

        private void item_TaskCompleted(Object? sender, FlowPipelineEventArgs e)
        {
            var task = e.Task;

            // When OutputAction is null, every finished task goes back to RunTask.
            if (OutputAction != null && task.Step.Action == OutputAction)
                RaiseReturnRecord(task.Processed!);
            else
                RunTask(e.Task);
        }

        private void RaiseReturnRecord(IDataObject obj)
        {
            ReturnRecord?.Invoke(this, new ReturnRecordEventArgs { Processed = obj });
        }

        /// <summary>
        /// Only raises completion; items are closed separately by ClosePipeline.
        /// </summary>
        protected override void OnClose()
        {
            RaiseCompleted();
        }

        /// <summary>
        /// Called under the timer on each tick. It returns early until the run is quiet, then
        /// either closes at once when there are no starting items, or sends end of input to
        /// eligible items and closes when none remain incomplete.
        /// </summary>
        protected void ManagePipelineState(BackoffTimerEventArgs args)
        {
            // check for and unblock items that were blocked but which have allowed their predecessors to complete
            DataflowChainItemBase[] GetIncompleteItems()
            {
                // Snapshot of the incomplete items, so the loop does not iterate a live
                // collection.
                var itemsNotCompleted = Chain.ItemsNotCompleted.ToArray();

                foreach (DataflowChainItem chainItem in itemsNotCompleted.OfType<DataflowChainItem>())
                {
                    // The first item whose initialization failed stops the scan for this tick.
                    if (HandleInitializationFailure(chainItem, args))
                        break;

                    if (IsTerminated)
                        break;

                    // eligibility checks for item
                    if (!IsFeeder(chainItem) && IsStartCompleted && chainItem.AnyPrecedingSetProcessorsCompleted && !chainItem.EndOfInputComplete && TasksInProgress == 0)
                    {
                        // An item receives end of input once only if it is not a feeder, start has
                        // finished, one of its preceding set processors has completed, it has not
                        // already had end of input, and no starter task is running.
                        args.Reset = true;
                        chainItem.EndOfInput();
                    }
                }

                // Read again after the loop so that items completed by EndOfInput no longer count.
                itemsNotCompleted = Chain.ItemsNotCompleted.ToArray();
                return itemsNotCompleted;
            }

            bool HandleInitializationFailure(DataflowChainItem chainItem, BackoffTimerEventArgs h)
            {
                bool IsChainItemStatusInconsistent()
                {
                    // A processor that exists on an item still marked NotInitialized means
                    // initialization did not finish.
                    return chainItem.Status == ChainItemStatus.NotInitialized && chainItem.Processor != null;
                }

                // The inconsistent state is turned into InitializationFailed, with an error
                // message and a trace entry.
                if (IsChainItemStatusInconsistent())
                {
                    var initializationFailedErrorMessage = string.Format(
                        Localizable.Messages.ChainItemP0WasNeverInitialized_ProcessorMayHaveBeenCreatedButInitializationDidNotComplete.Text,
                        chainItem.Name);
                    chainItem.ErrorInfo = new ErrorInfo(initializationFailedErrorMessage);
                    chainItem.Status = ChainItemStatus.InitializationFailed;
                    chainItem.TraceWriter.WriteActionTrace(TraceEvent.ActionInitializationFailed, chainItem.Name, new InvalidOperationException(initializationFailedErrorMessage));
                }

                // This also catches items that were marked failed elsewhere. The error is raised
                // and true stops the caller's loop.
                if (chainItem.Status == ChainItemStatus.InitializationFailed)
                {
                    h.Reset = true;
                    RaiseUnhandledException(chainItem.ErrorInfo);
                    return true;
                }

                return false;
            }

            lock (Locker)
            {
                try
                {
                    // Each guard returns without acting, and the next tick tries again. This waits
                    // for all feeders, no cancellation or termination, no initialization, no
                    // running starters, and a finished start.
                    if (!AllFeedersCompleted) return;
                    if (JobCancellationTokenSource.IsCancellationRequested) return;
                    if (IsTerminating || IsTerminated) return;
                    if (_Initializing || TasksInProgress > 0 || !IsStartCompleted) return;

                    // With no starting items there is nothing to feed or end, so the pipeline
                    // closes right away.
                    if (Chain.StartingItems.Count == 0)
                    {
                        Timer!.Dispose();
                        ClosePipeline();
                        return;
                    }

                    var incompleteItems = GetIncompleteItems();

                    // Closes only when every item has completed. Otherwise the timer keeps
                    // ticking.
                    if (incompleteItems.Length == 0)
                    {
                        Timer!.Dispose();
                        ClosePipeline();
                    }
                }
                catch (Exception x)
                {
                    // On any failure the timer is still stopped and the pipeline closed before the
                    // error is raised, so the run ends instead of ticking forever.
                    Timer!.Dispose();
                    ClosePipeline();
                    RaiseUnhandledException(x);
                }
            }

        }

        private void ClosePipeline()
        {
            try
            {
                // Items are closed, a memory event is raised and completion is signalled only when
                // the job is not terminating, terminated or cancelled.
                if (CanClose())
                {
                    CloseAllItems();
                    _memoryTracker?.RaiseMemoryEvent();
                    RaiseCompleted();
                }
            }
            catch (Exception x)
            {
                // The error is reported and the run still completes so callers are not left waiting.
                RaiseUnhandledException(x);
                if (CanClose())
                    RaiseCompleted();
            }
        }

        protected override void OnInitialize()
        {
            // The tracker takes GC.GetTotalMemory(false) as its baseline, which reads the current
            // heap size without forcing a collection. It is created before base initialization.
            if (JaldaLinContext.IsCloudDeployment)
            {
                // we start the tracker early to track all possible memory stats in the beginning
                _memoryTracker = new PipelineMemoryTracker(
                    GC.GetTotalMemory(false),
                    Job!,
                    Host!,
                    this,
                    TraceWriter);
            }

            base.OnInitialize();
        }

        // check if we should stop running.
        private bool CanClose()
        {
            // True only when none of terminating, terminated or cancelled applies.
            return !IsTerminating && !IsTerminated && !JobCancellationTokenSource!.IsCancellationRequested;
        }

        protected override void CloseItem(DataflowChainItemBase item)
        {
            base.CloseItem(item);
            // Unsubscribing keeps a closed item from routing further tasks back into the pipeline.
            if(item is DataflowChainItem chainItem)
                chainItem.TaskCompleted -= item_TaskCompleted;
        }

        protected override void OnTerminate()
        {
            // Shared resources are flagged before the feeders stop, so items that read the flag
            // can tell that shutdown has begun.
            if (SharedResources != null)
                SharedResources.PipelineTerminating = true;
            
            try
            {
                // Exceptions from feeders or base termination are swallowed, and the finally block
                // still disposes the timer so that no more ticks arrive.
                FlowFeeders?.ForEach(TerminateFeeder);

                base.OnTerminate();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                Timer?.Dispose();
            }
        }

        internal static void TerminateFeeder(RecordFeeder? item)
        {
	        // Side effects are handled before Terminate. A null slot is tolerated because of the
	        // null-conditional call.
	        if (item is IHandleSideEffects feeder)
		        feeder.HandleSideEffects();
	        item?.Terminate();
        }

        /// <summary>
        /// Closes the items without raising completion, and only when the pipeline may close.
        /// Exceptions are ignored.
        /// </summary>
        public void CloseResource()
        {
            try
            {
                if (CanClose())
                {
                    CloseAllItems();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public virtual void Enqueue(object task)
        {
            // Tasks arriving after termination are dropped. The parameter is cast directly to
            // IFlowPipelineTask, so any other object throws InvalidCastException.
            if (IsTerminated) return;
            RunTask(task);
        }

        private void RunTask(Object parameter)
        {
            var task = (IFlowPipelineTask)parameter;
            RunTask(task);
        }
        
        private void RunTask(IFlowPipelineTask task)
        {
            // Once the job is cancelled, the task is dropped and never reaches the task runner.
            if (JobCancellationTokenSource!.IsCancellationRequested) return;

            TaskRunner!.RunTask(task);
        }

        protected override void OnReset()
        {
            // Clears the start and stop state so that the next run starts fresh.
            NonReaderStartersPending = 0;
            IsStartCompleted = false;
            _StopRequested = false;
            base.OnReset();
        }
        
        protected bool AllFeedersCompleted
        {
            get
            {
                // Example: with two feeders, this is false while either one is still running. Once
                // both report IsPipelineCompleted it is true and cached, so later calls skip the
                // scan.
                if (FlowFeeders.Length == 0 || _FeedersDone) return true;
                if (FlowFeeders.Any(feeder => feeder != null && !feeder.IsPipelineCompleted)) return false;

                _FeedersDone = true;

                return true;
            }
        }

        public virtual void Stop()
        {
            // A second call, or a call after completion, does nothing.
            if (_StopRequested || IsCompleted) return;

            _StopRequested = true;

            // The flag is recorded even while terminating, but the feeders are told to stop only
            // when termination is not already under way.
            if (IsTerminating) return;

            foreach (RecordFeeder feeder in FlowFeeders.Where(feeder => feeder != null))
            {
                feeder.StopRequested = true;
            }
        }

        protected override void OnStart()
        {
            StartPipeline();
        }

        protected void StartPipeline()
        {
            try
            {
                // The timer starts first, with ticks between 5 and 200 ms, so that state checks
                // run and can close the pipeline even if the rest of the start fails.
                Timer = new BackOffTimer(
                    minIntervalMiliseconds: 5,
                    maxIntervalMiliseconds: 200);

                Timer.Elapsed += TimerElapsed;
                Timer.Start();

                // With no chain or a termination under way, the start is marked finished and the
                // pipeline closes without starting any items.
                if (IsTerminating || Chain == null)
                {
                    IsStartCompleted = true;
                    Close();
                    return;
                }

                // Non-singleton set actions start before the feeders, and the non-reader starters
                // run last.
                ProcessorBase.ParallelForEach(Chain.NonSingletonSetActions, parallelOptions, item => item.Start());

                ProcessorBase.ParallelForEach(FlowFeeders.Where(item => item != null),
                    parallelOptions, item => item.Start());

                ProcessPreviewForTransformationFollowingASingleton();
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
            finally
            {
                // Always set, even after an exception, so ManagePipelineState is not blocked
                // forever.
                IsStartCompleted = true;
            }
        }

        private void ProcessPreviewForTransformationFollowingASingleton()
        {
            // With no starting items, only the output item runs, through singleton preview.
            if (Chain.StartingItems.Count == 0)
            {
                SingletonDependentPreview();
                return;
            }

            // Starting items that are not fed by readers run once here as single tasks.
            var nonFeederSingletons = Chain.StartingItems.Where(item => !IsFeeder(item) && !FlowFeeders.Any(feeder => feeder != null && ReferenceEquals(feeder.ChainItem, item)));

            // Each starter gets a fresh task with no previous task, so the task's Processed is its
            // own Instance.
            var tasks = nonFeederSingletons
                .Select(item => TaskRunner!.CreateNextTask(item, null));

            ProcessorBase.ParallelForEach(tasks, parallelOptions, RunNonReaderStarters);
        }

        /// <summary>
        /// If the output item is a context or singleton item and its action is OutputAction itself,
        /// its context data is returned directly. Otherwise a fresh task is processed through the
        /// output item.
        /// </summary>
        private void SingletonDependentPreview()
        {
            if (OutputAction != null)
            {
                var output = (DataflowChainItem)Chain.AllItems[OutputAction.Name];
                var task = TaskRunner!.CreateNextTask(output, null);

                if (Chain.ContextItems.Contains(output.Name) || Chain.SingletonItems.Contains(output.Name))
                {
                    if (OutputAction == output.Action)
                    {
                        task.Processed = output.ContextData;
                        RaiseReturnRecord(task.Processed);
                        return;
                    }
                }
                
                output.Process(task);
            }
        }

        private void RunNonReaderStarters(IFlowPipelineTask task)
        {
            // Both counters are raised before the step runs and lowered in finally, so an
            // exception cannot leave ManagePipelineState waiting on a count that never reaches
            // zero.
            Interlocked.Increment(ref NonReaderStartersPending);
            Interlocked.Increment(ref TasksInProgress);

            var step = (DataflowChainItem)task.Step;

            try
            {
                RunNonReaderStep(task, step);
            }
            finally
            {
                Interlocked.Decrement(ref TasksInProgress);
                Interlocked.Decrement(ref NonReaderStartersPending);
            }
        }

        private void RunNonReaderStep(IFlowPipelineTask task, DataflowChainItem step)
        {
            // A starter processes its single task and then gets end of input at once, since no
            // more records follow.
            step.Process(task);
            step.EndOfInput();
        }

        protected void InitializeFeeders()
        {
            var readerItems = new List<DataflowChainItemBase>();

            // A starting item counts as a reader when it has outbound meta and either has no
            // inbound meta or uses the Source template.
            foreach (DataflowChainItemBase item in Chain.StartingItems)
            {
                if (item.OutboundMeta == null)
                    continue;

                if (item.InboundMeta == null || item.Action.TemplateType == FlowActionTemplateType.Source)
                {
                    readerItems.Add(item);
                }
            }

            // create feeders
            FlowFeeders = new RecordFeeder[readerItems.Count];

            // This local options object carries only the job cancellation token, so building
            // feeders stops once the job is cancelled.
            var parallelOptions = new ParallelOptions
            {
                CancellationToken = JobCancellationTokenSource!.Token
            };

            ProcessorBase.ParallelFor(0, readerItems.Count, parallelOptions, i =>
            {
                // Each index writes only its own slot, so the parallel fill needs no lock. A
                // failed build leaves null in that slot.
                FlowFeeders[i] = BuildFeeder(readerItems[i])!;
            });
        }

        /// <summary>
        /// Caps the feeder at MaxRecordsToProcess and wires its completion and error events. On
        /// failure it reports the error and returns null.
        /// </summary>
        private RecordFeeder? BuildFeeder(DataflowChainItemBase item)
        {
            try
            {
                var feeder = CreateFeeder(item);
                feeder.MaxRecordCount = MaxRecordsToProcess;
                feeder.FeedingCompleted += DataflowPipeline_FeedingCompleted;
                feeder.UnhandledException += feeder_UnhandledException;
                return feeder;
            }
            catch (Exception x)
            {
                RaiseUnhandledException(x);
                return null;
            }
        }

        private RecordFeeder CreateFeeder(DataflowChainItemBase item)
        {
            var context = new DataflowRuntimeContext(item, MonitoringInfo);

            // The item's processor is cast to IReader, so a non-reader processor throws here, and
            // BuildFeeder catches it.
            var result = new FlowReaderFeeder(
                (IReader)item.Processor!,
                this,
                item as DataflowChainItem,
                context)
            {
                ChainItem = item
            };

            return result;
        }

        private void feeder_UnhandledException(Object? sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        private void DataflowPipeline_FeedingCompleted(object? sender, EventArgs e)
        {
            var recordFeeder = (RecordFeeder)sender!;
            var step = recordFeeder.ChainItem;

            // Marks the feeder's chain item as completed once its feeder has finished feeding.
            step!.IsChainItemCompleted = true;
        }

        /// <summary>
        /// Only a starting item with no inbound meta counts. A Source item that has inbound meta
        /// still gets a feeder but is not a feeder here, which is why the preview also excludes
        /// items that own a feeder.
        /// </summary>
        protected virtual bool IsFeeder(DataflowChainItemBase step)
        {
            foreach (DataflowChainItemBase item in Chain.StartingItems)
            {
                if (step == item && item.InboundMeta == null) return true;
            }

            return false;
        }

        private void ReassignItem(DataflowChainItemBase item)
        {
            item.ReInitialize();
            item.ReAssignSharedResource(SharedResources!);
        }
        
        protected override void OnReInitialize()
        {
            // Shared resources are rebuilt first because each item is then reassigned to them, and
            // the feeders are rebuilt last.
            InitializeSharedResource();

            Chain.AllItems.ForEach(ReassignItem);

            if (Chain.StartingItems.Count > 0)
            {
                InitializeFeeders();
            }
        }
        
        internal void SetCancellationToken(CancellationToken cancellationToken)
        {
            // Cancelling the given token cancels the job, and the job can also be cancelled on its
            // own.
            JobCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        }

        
    }
}
