/*
 * Runs a batch dataflow pipeline that reads records through feeders and pushes them from step to
 * step. InitializePipeline starts a state-manager thread and builds one feeder per reader starting
 * item, and OnStart starts a second thread that starts set actions and feeders and runs non-reader
 * starting items once. Steps run either inline or as thread-pool tasks counted in TasksInProgress,
 * capped at QueueSize. The state manager waits until start has finished and no tasks are in
 * flight, then sends EndOfInput to eligible items. When no items remain uncompleted it closes them
 * and sets IsPipelineClosed, which OnClose and OnTerminate wait on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    internal class DataflowPipelineBatch : DataflowPipelineBase, ITransferPipeline
    {
        public DataflowPipelineBatch()
        {
        }

        /// <summary>
        /// Cap on counted in-flight tasks: Enqueue blocks at this count and RunFollowingStep
        /// switches to inline processing.
        /// </summary>
        private readonly int QueueSize = 500;

        /// <summary>
        /// One slot per reader starting item, in the order InitializeFeeders found them; a slot is
        /// null when BuildFeeder failed, so every user skips nulls.
        /// </summary>
        private RecordFeeder[] FlowFeeders = Array.Empty<RecordFeeder>();
        /// <summary>
        /// Set only by CloseEverything's finally block or StartPipeline's early exit; OnClose and
        /// OnTerminate poll it.
        /// </summary>
        private bool IsPipelineClosed;
        /// <summary>
        /// Changed only through Interlocked; counts async step tasks and running non-reader
        /// starters, and EndOfInput is sent only when it is zero.
        /// </summary>
        private int TasksInProgress;
        private int NonReaderStartersPending;
        /// <summary>
        /// Set in StartPipeline's finally block, so it becomes true even when starting throws; the
        /// state manager and OnTerminate both wait for it.
        /// </summary>
        private bool IsStartCompleted;
        /// <summary>
        /// Caches a true result of AllFeedersCompleted so feeder handlers are detached only once.
        /// </summary>
        private bool _FeedersDone;

        /// <summary>
        /// The state-manager thread starts before base initialization and keeps polling while
        /// _Initializing is set. Feeders are built only when there are starting items and no
        /// termination or error occurred during initialization.
        /// </summary>
        protected override void InitializePipeline()
        {
            var stateManager = new Thread(ManagePipelineState) { Name = "Manage Pipeline " + Document.Name };
            stateManager.Start();

            base.InitializePipeline();

            if (Chain.StartingItems.Count > 0 && !IsTerminating && ErrorInfo == null)
            {
                InitializeFeeders();
            }
        }

        protected override void InitializeItem(DataflowChainItemBase item)
        {
            // Feeder items get no TaskCompleted handler unless they are the output action, so only
            // the output item and non-feeder items route finished tasks back through
            // item_TaskCompleted.
            if (item is DataflowChainItem dataflowChainItem && (item.Action == OutputAction || !IsFeeder(item)))
                dataflowChainItem.TaskCompleted += item_TaskCompleted;

            if (!Cancel.IsCancellationRequested)
                item.Initialize(SharedResources, MonitoringInfo, false);
        }

        public event EventHandler<ReturnRecordEventArgs> ReturnRecord;

        /// <summary>
        /// A task that finished at the output action is returned to the ReturnRecord subscribers;
        /// any other finished task continues to the steps anchored after it.
        /// </summary>
        private void item_TaskCompleted(object sender, FlowPipelineEventArgs e)
        {
            var task = e.Task;
            if (OutputAction != null && task.Step.Action == OutputAction)
                RaiseReturnRecord(task);
            else RunTask(e.Task);
        }

        private void RaiseReturnRecord(IFlowPipelineTask task)
        {
            ReturnRecord?.Invoke(this, new ReturnRecordEventArgs { Processed = task.Processed });
        }

        /// <summary>
        /// Blocks, polling every 100 ms, until the pipeline is closed or global termination is
        /// requested, and only then raises Completed.
        /// </summary>
        protected override void OnClose()
        {
            while (!IsPipelineClosed && !JaldaLinContext.TerminationRequested)
                Thread.Sleep(100);

            RaiseCompleted();
        }

        private void ManagePipelineState()
        {
            try
            {
                while (!JobCancellationTokenSource.IsCancellationRequested) 
                {
                    // Holds off every check until initialization and start have finished and no
                    // counted task is running, unless the pipeline was terminated.
                    while ((_Initializing || TasksInProgress > 0 || !IsStartCompleted) && !IsTerminated)
                        Thread.Sleep(100);

                    // With no starting items there is nothing to end, and the finally block still
                    // runs CloseEverything.
                    if (Chain.StartingItems.Count == 0) return;

                    if (IsTerminating) break;

                    foreach (var item in Chain.ItemsNotCompleted.ToArray())
                        if (item is DataflowChainItem chainItem)
                        {
                            if (item.Status == ChainItemStatus.InitializationFailed)
                            {
                                RaiseUnhandledException(item.ErrorInfo);
                                // This break leaves only the foreach, so the outer loop still runs
                                // its completion check and sleep.
                                break;
                            }
                            if (IsTerminated) break;
                            // EndOfInput goes once per item (guarded by EndOfInputComplete) to
                            // non-feeder items after a preceding set processor completed, and only
                            // while no task is in flight, so no record can still be arriving.
                            if (!IsFeeder(item) && IsStartCompleted && item.AnyPrecedingSetProcessorsCompleted && !chainItem.EndOfInputComplete && TasksInProgress == 0)
                                chainItem.EndOfInput();
                        }

                    if (Chain.ItemsNotCompleted.ToArray().Length == 0)
                        break;

                    Thread.Sleep(100);
                }
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
            finally
            {
                // Runs on every exit path, including a return and an exception, so
                // IsPipelineClosed is always set eventually.
                CloseEverything();
            }
        }


        /// <summary>
        /// Closes items and raises Completed only on a normal finish, not on termination or
        /// cancellation; any exception is swallowed, and IsPipelineClosed is set regardless to
        /// release the threads waiting on it.
        /// </summary>
        private void CloseEverything()
        {
            try
            {
                if (!IsTerminating && !IsTerminated && !JobCancellationTokenSource.IsCancellationRequested)
                {


                    CloseAllItems();
                    RaiseCompleted();
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
            finally
            {
                IsPipelineClosed = true;
            }
        }

        /// <summary>
        /// Flags shared resources, then waits for StartPipeline to finish so that the feeders it
        /// starts are all running before they are terminated. Exceptions during termination are
        /// swallowed.
        /// </summary>
        protected override void OnTerminate()
        {
            if (SharedResources != null)
                SharedResources.PipelineTerminating = true;

            while (!IsStartCompleted)
                Thread.Sleep(10);

            try
            {
                if (FlowFeeders != null)
                    foreach (var flowFeeder in FlowFeeders)
                        TerminateFeeder(flowFeeder);

                // Gives feeders a bounded time to finish before the base termination runs.
                WaitForFeedersToComplete();

                base.OnTerminate();
                // Also waits for the state-manager thread to finish closing.
                while (!IsPipelineClosed || !IsStartCompleted)
                    Thread.Sleep(10); // wait for pipeline completion if it is already closing

            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Polls every 10 ms and gives up after 10 seconds even if some feeder has not completed.
        /// </summary>
        private void WaitForFeedersToComplete()
        {
            var startTime = DateTime.Now;
            while (!AllFeedersCompleted)
            {
                Thread.Sleep(10);

                if ((DateTime.Now - startTime).TotalSeconds >= 10)
                    break;
            }
        }

        private void TerminateFeeder(RecordFeeder feeder)
        {
            feeder?.Terminate();
            // Removes this pipeline's handlers so a terminated feeder can no longer mark items
            // completed or raise errors here.
            DetachFeeder(feeder);
        }

        private void DetachFeeders()
        {
            foreach (var flowFeeder in FlowFeeders)
                DetachFeeder(flowFeeder);
        }

        private void DetachFeeder(RecordFeeder feeder)
        {
            if (feeder == null) return;
            feeder.FeedingCompleted -= DataflowPipeline_FeedingCompleted;
            feeder.UnhandledException -= feeder_UnhandledException;
        }

        /// <summary>
        /// Backpressure for callers: blocks in 10 ms sleeps while 500 or more tasks are in flight,
        /// and drops the task if the pipeline is terminated meanwhile.
        /// </summary>
        public virtual void Enqueue(object task)
        {
            while (TasksInProgress >= QueueSize && !IsTerminated)
                Thread.Sleep(10);

            if (IsTerminated) return;
            RunTask(task);
        }

        private void RunTask(object parameter)
        {
            // A parameter that is not an IFlowPipelineTask throws InvalidCastException here.
            IFlowPipelineTask task = (IFlowPipelineTask)parameter;

            RunTask(task);
        }

        private void RunTask(IFlowPipelineTask task)
        {
            // After cancellation, tasks are dropped without reaching any further step.
            if (JobCancellationTokenSource.IsCancellationRequested) return;

            var step = task.Step;
            RunSucceedingAnchoredSteps(task, task.Processed, step);
        }

        /// <summary>
        /// Takes a task from the pool. For a starting step (no previous task) its processed record
        /// is its own instance; otherwise it shares the previous task's instance, transaction
        /// context and processed record by reference.
        /// </summary>
        protected override DataflowTask CreateNextTask(DataflowChainItemBase step, IFlowPipelineTask prevTask)
        {
            var nextTask = SharedResources.TaskPool.Take(step);

            if (prevTask == null)
            {
                nextTask.Processed = nextTask.Instance;
                return nextTask;
            }

            nextTask.Instance = prevTask.Instance;

            var task = prevTask.Step;
            if (task != null)
            {
                // Assumes the previous task is a DataflowTask; any other implementation throws
                // InvalidCastException.
                nextTask.TransactionContext = ((DataflowTask)prevTask).TransactionContext;

                // previously we used to cloning previous task as current tasks's input. however, this is problematic in case of SqlLookup which have index argument funciton
                // that takes output from a function step btw output-to-be-cloned could be overwritten when reading multiple records from there there is opportunity for job
                // attempt to access disposed task. 
                nextTask.Processed = prevTask.Processed;
                // Records the previous output in the shared instance at the previous step's
                // outbound referenced index.
                if (prevTask.Processed != null) nextTask.Instance.SetReferenced(prevTask.Processed, task.OutboundReferencedIndex);
            }

            return nextTask;
        }

        /// <summary>
        /// Runs the step inline when it needs ordered input or parallelizing is off, also inline
        /// when 500 tasks are already in flight instead of waiting, and otherwise on a thread-pool
        /// task.
        /// </summary>
        protected override void RunFollowingStep(IFlowPipelineTask task, DataflowChainItemBase followingStep, bool parallelize)
        {
            task.Step = followingStep;

            if (followingStep.RequiresOrderedInput || !parallelize)
            {
                followingStep.Process(task, null);
                return;
            }

            if (TasksInProgress >= QueueSize)
            {
                task.Step.Process(task, null);
                return;
            }

            RunStepAsync(task);
        }

        private void RunStepAsync(IFlowPipelineTask task)
        {
            // Incremented before scheduling, so the state manager never sees zero while this task
            // is queued but not yet running.
            Interlocked.Increment(ref TasksInProgress);

            Task.Factory.StartNew(() =>
            {
                // A task cancelled before it runs still decrements, keeping the counter balanced.
                if (Cancel.IsCancellationRequested) Interlocked.Decrement(ref TasksInProgress);
                else RunStep(task);
            });
        }

        private void RunStep(IFlowPipelineTask task)
        {
            try
            {
                ((DataflowChainItem)task.Step).Process(task, null);
            }
            finally
            {
                // In finally, so a step that throws still releases its slot and EndOfInput is not
                // blocked forever.
                Interlocked.Decrement(ref TasksInProgress);
            }
        }

        /// <summary>
        /// True when there are no feeders, or when every non-null feeder reports its pipeline
        /// completed; null slots count as done. The first true result detaches all feeder handlers
        /// and is cached in _FeedersDone.
        /// </summary>
        protected bool AllFeedersCompleted
        {
            get
            
            {
                if (FlowFeeders.Length == 0 || _FeedersDone) return true;

                if (FlowFeeders.Any(feeder => feeder != null && !feeder.IsPipelineCompleted))
                    return false;

                _FeedersDone = true;

                DetachFeeders();
                return true;
            }
        }

        /// <summary>
        /// Request stop for feeders and let the running job complete
        /// </summary>
        /// 
        bool _StopRequested;
        public virtual void Stop()
        {
            // Only the first call acts, and none after completion; while terminating it only
            // records the flag and leaves the feeders alone.
            if (_StopRequested || IsCompleted) return;
            _StopRequested = true;

            if (IsTerminating) return;

            foreach (var feeder in FlowFeeders.Where(feeder => feeder != null))
                feeder.StopRequested = true;
        }

        protected override void OnStart()
        {
            // Starting runs on its own thread, so OnStart returns without waiting for feeders or
            // starters.
            var pipelineStarter = new Thread(StartPipeline) { Name = Name };
            pipelineStarter.Start();
        }

        private void StartPipeline()
        {
            try
            {
                // Without a chain, or when already terminating, both flags are set at once so that
                // no waiter spins, and the pipeline closes.
                if (IsTerminating || Chain == null)
                {
                    IsStartCompleted = true;
                    IsPipelineClosed = true;
                    Close();
                    return;
                }

                // All non-singleton set actions are started before any feeder starts producing
                // records.
                ParallelForEach(Chain.NonSingletonSetActions, parallelOptions, item => item.Start());
                //iterating feeders inside pipeline start
                ParallelForEach(FlowFeeders.Where(item => item != null), parallelOptions, item => item.Start());

                ProcessPreviewForTransformationFollowingASingleton();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
            finally
            {
                IsStartCompleted = true;
            }
        }

        private void ProcessPreviewForTransformationFollowingASingleton()
        {
            // With no starting items, the only work is previewing the output step.
            if (!Chain.StartingItems.Any())
            {
                SingletonDependentPreview();
                return;
            }

            // Runs every starting item that is not a feeder once with a fresh task. The
            // ReferenceEquals test also excludes Source-template items that have inbound metadata:
            // they get feeders, but IsFeeder returns false for them.
            ParallelForEach(Chain.StartingItems.Where(item => !IsFeeder(item) && !FlowFeeders.Any(feeder => feeder != null && ReferenceEquals(feeder.ChainItem, item)))
                .Select(item => CreateNextTask(item, null)), parallelOptions, RunNonReaderStarters);

            
        }

        private void SingletonDependentPreview()
        {
            if (OutputAction == null) return;

            // The output step is found in AllItems by the output action's name.
            var step = ((DataflowChainItem)Chain.AllItems[OutputAction.Name]);
            var nextTask = CreateNextTask(step, null);

            // A context or singleton output step already holds its result, so its ContextData is
            // returned as the record without running the step.
            if (Chain.ContextItems.Contains(step.Name) || Chain.SingletonItems.Contains(step.Name))
            {
                if (OutputAction == step.Action)
                {
                    nextTask.Processed = step.ContextData;
                    RaiseReturnRecord(nextTask);
                    return;
                }
            }

            step.Process(nextTask, null);
        }

        private void RunNonReaderStarters(IFlowPipelineTask task)
        {
            // Both counters stay raised until RunNonReaderStep's finally block, so the state
            // manager sends no EndOfInput while a starter is still running.
            Interlocked.Increment(ref NonReaderStartersPending);
            Interlocked.Increment(ref TasksInProgress);

            var step = (DataflowChainItem)task.Step;
            RunNonReaderStep(task, step);
        }

        private void RunNonReaderStep(IFlowPipelineTask task, DataflowChainItem step)
        {
            try
            {
                step.Process(task, null);
                // A non-reader starter processes its one task and then ends its own input.
                step.EndOfInput();
            }
            finally
            {
                Interlocked.Decrement(ref TasksInProgress);
                Interlocked.Decrement(ref NonReaderStartersPending);
            }
        }

        /// <summary>
        /// A starting item becomes a reader if it has outbound metadata and either has no inbound
        /// metadata or uses a Source template. For example, items A (no inbound), B (Source, with
        /// inbound) and C (no outbound) give two feeders, for A and B. Feeders are built in
        /// parallel into indexed slots, and the job token can cancel the build.
        /// </summary>
        private void InitializeFeeders()
        {
            var readerItems = new List<DataflowChainItemBase>();
            foreach (DataflowChainItemBase chainItem in Chain.StartingItems)
            {
                if (chainItem.OutboundMeta == null)
                    continue;

                if ((chainItem.InboundMeta == null) || (chainItem.Action.TemplateType == FlowActionTemplateType.Source))
                {
                    readerItems.Add(chainItem);
                }
            }

            FlowFeeders = new RecordFeeder[readerItems.Count];
            var options = new ParallelOptions { CancellationToken = JobCancellationTokenSource.Token };

            ParallelFor(0, readerItems.Count, options, i => { FlowFeeders[i] = BuildFeeder(readerItems[i]); });
        }

        /// <summary>
        /// A failure is reported as unhandled and leaves a null slot instead of stopping the other
        /// builds.
        /// </summary>
        private RecordFeeder BuildFeeder(DataflowChainItemBase item)
        {
            try
            {
                var feeder = CreateFeeder(item);
                feeder.MaxRecordCount = MaxRecordsToProcess;
                feeder.FeedingCompleted += DataflowPipeline_FeedingCompleted;
                feeder.UnhandledException += feeder_UnhandledException;
                return feeder;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            return null;
        }

        private RecordFeeder CreateFeeder(DataflowChainItemBase item)
        {
            var context = new DataflowRuntimeContext(item, MonitoringInfo);
            // The item's processor must implement IReader; otherwise the cast throws and
            // BuildFeeder reports it.
            return new FlowReaderFeeder((IReader)item.Processor, this, item as DataflowChainItem, context)
            {
                ChainItem = item
            };
        }

        private void feeder_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        private void DataflowPipeline_FeedingCompleted(object sender, EventArgs e)
        {
            ((RecordFeeder)sender).ChainItem.IsChainItemCompleted = true;
        }

        /// <summary>
        /// True only for starting items without inbound metadata, compared by reference.
        /// </summary>
        private bool IsFeeder(DataflowChainItemBase step)
        {
            foreach (DataflowChainItemBase item in Chain.StartingItems)
            {
                if (step == item && item.InboundMeta == null)
                    return true;
            }

            return false;
        }
    }
}
