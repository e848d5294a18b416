using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The step of a dataflow chain that runs one action: it maps each incoming record through the
    /// step's map groups, hands the mapped record to the action's processor and passes every record
    /// the processor completes on to the pipeline through <see cref="TaskCompleted"/>.
    /// </summary>
    internal class DataflowChainItem : DataflowChainItemBase
    {
        /// <summary>
        /// The task being processed on this thread, so that records a processor completes while it
        /// runs share that task's document instance.
        /// </summary>
        [ThreadStatic]
        private static IFlowPipelineTask _CurrentTask;

        [ThreadStatic]
        private static List<IDataObject> _DetachedResults;

        private InputStreamManager _InputStreams;
        private int _EndOfInputCalled;

        public DataflowChainItem(FlowDocumentItemAction action, FlowDocumentContext documentContext, TraceWriter traceWriter)
            : base(action, documentContext, traceWriter)
        {
        }

        /// <summary>
        /// Raised for each record the step completes; the task carries the record in Processed.
        /// </summary>
        public event EventHandler<FlowPipelineEventArgs> TaskCompleted;

        /// <summary>
        /// Set once end of input has been passed to the processor for all preceding steps.
        /// </summary>
        public bool EndOfInputComplete { get; private set; }

        public bool IsWorkflowTask => Action.IsWorkflowTask;

        /// <summary>
        /// A reader step is fed by a record feeder: its records arrive already read, so they are
        /// neither mapped nor passed to the processor again.
        /// </summary>
        private bool IsReaderStep => Processor is IReader;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (Processor is IAsyncProcessor asyncProcessor)
                asyncProcessor.TaskCompleted += Processor_TaskCompleted;

            if (Processor is INotifiesCompletion notifies)
                notifies.Completed += Processor_Completed;

            if (Action.InboundMeta != null && !IsReaderStep)
            {
                MapGroups.UnhandledException += (_, args) => RaiseUnhandledException(args);
                MapGroups.CreateMapProcessors();
                MapGroups.Initialize();
            }

            if (Action.ItemData is IRequiresOrderedInput or INeedsInplaceSorting)
            {
                _InputStreams = new InputStreamManager(this, RuntimeContext);
                _InputStreams.UnhandledException += (_, args) => RaiseUnhandledException(args);
                _InputStreams.ItemSorted += InputStreams_ItemSorted;
                _InputStreams.Completed += InputStreams_Completed;
                _InputStreams.Initialize();
            }
        }

        #region Processing
        internal override void Process(IFlowPipelineTask task, IDataObject data = null)
        {
            if (data != null)
                task.Processed = data;

            var started = DateTime.UtcNow.Ticks;
            try
            {
                if (IsReaderStep)
                {
                    ProcessRead(task);
                    return;
                }

                InputRecordCount = Interlocked.Increment(ref _inputRecordCount);

                // Steps with no inbound layout (e.g. a starter with nothing mapped to it) run the
                // processor on the task as it is.
                if (Action.InboundMeta == null || MapGroups.Count == 0)
                {
                    RunProcessor(task);
                    return;
                }

                foreach (RecordObject mapped in MapGroups.Run(task))
                {
                    task.Mapped = mapped;

                    if (_InputStreams != null && !_InputStreams.CanProcess(task))
                        continue;

                    RunProcessor(task);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
            finally
            {
                TimeTakenTicks = Interlocked.Add(ref _timeTaken, DateTime.UtcNow.Ticks - started);
            }
        }

        private int _inputRecordCount;
        private int _processedRecordCount;
        private int _errorRecordCount;
        private int _warningRecordCount;
        private long _timeTaken;

        /// <summary>
        /// A record from the feeder: counted, then the following single steps run on it, and it completes as other
        /// steps' records do (a preview of the reader step takes its records from TaskCompleted).
        /// </summary>
        private void ProcessRead(IFlowPipelineTask task)
        {
            InputRecordCount = Interlocked.Increment(ref _inputRecordCount);

            CountOutput(task.Processed);
            RunFollowingSingleTasks(task);
            TaskCompleted?.Invoke(this, new FlowPipelineEventArgs(task));
        }

        private void RunProcessor(IFlowPipelineTask task)
        {
            var previous = _CurrentTask;
            _CurrentTask = task;
            try
            {
                switch (Processor)
                {
                    // A processor that can run either way runs as the action says.
                    case ISingleProcessor singleProcessor when Action.IsSingleProcessor || Processor is not IAsyncSetProcessor:
                        var result = singleProcessor.Process(task.Mapped) as IDataObject;
                        CompleteRecord(task, result);
                        break;

                    case IAsyncSetProcessor setProcessor:
                        setProcessor.Process(task);
                        break;

                    case null:
                        // Actions with no processor pass their mapped record along.
                        CompleteRecord(task, (IDataObject)task.Mapped ?? task.Processed);
                        break;
                }
            }
            finally
            {
                _CurrentTask = previous;
            }
        }

        private void Processor_TaskCompleted(object sender, ProcessorEventArgs e)
        {
            CompleteRecord(_CurrentTask, e.Value);
        }

        /// <summary>
        /// Builds the task that carries a completed record on; it shares the document instance of
        /// the task the record came from, when there is one.
        /// </summary>
        private void CompleteRecord(IFlowPipelineTask sourceTask, IDataObject value)
        {
            if (_DetachedResults != null)
            {
                _DetachedResults.Add(value);
                return;
            }

            var next = SharedResources?.TaskPool.Take(this) ?? new DataflowTask { Step = this };

            if (sourceTask != null && sourceTask.Step != null)
            {
                next.Instance = sourceTask.Instance;
                next.MapGroupIndex = sourceTask.MapGroupIndex;
                next.ApiRuntime = sourceTask.ApiRuntime;
            }

            next.Processed = value;
            next.Mapped = sourceTask?.Mapped;

            if (value != null && OutboundReferencedIndex >= 0)
                next.Instance.SetReferenced(value, OutboundReferencedIndex);

            CountOutput(value);

            if (value != null)
                RunFollowingSingleTasks(next);

            TaskCompleted?.Invoke(this, new FlowPipelineEventArgs(next));
        }

        private void CountOutput(IDataObject value)
        {
            if (value == null)
                return;

            ProcessedRecordCount = Interlocked.Increment(ref _processedRecordCount);

            if (value is RecordObject record)
            {
                if (record.HasErrors)
                    ErrorRecordCount = Interlocked.Increment(ref _errorRecordCount);
                else if (record.HasWarnings)
                    WarningRecordCount = Interlocked.Increment(ref _warningRecordCount);
            }
        }

        /// <summary>
        /// Runs the single steps that follow this one, in document order, on the task's record;
        /// their results are placed in the task's document instance for the steps after them.
        /// </summary>
        internal override void RunFollowingSingleTasks(IFlowPipelineTask task)
        {
            foreach (DataflowChainItemBase following in FollowingSingleProcessorsOrdered)
            {
                var singleTask = new DataflowTask
                {
                    Step = following,
                    Instance = task.Instance,
                    Processed = task.Processed,
                    ApiRuntime = task.ApiRuntime
                };

                following.Process(singleTask);
            }
        }

        /// <summary>
        /// The single steps at the end of the chains of single steps that follow this one.
        /// </summary>
        public IEnumerable<DataflowChainItemBase> FindEndSingleTasks()
        {
            var seen = new HashSet<string>();
            var pending = new Stack<DataflowChainItemBase>(FollowingSingleProcessors);

            while (pending.Count > 0)
            {
                var item = pending.Pop();
                if (!seen.Add(item.Name))
                    continue;

                if (item.FollowingSingleProcessors.Count == 0)
                {
                    yield return item;
                    continue;
                }

                foreach (var following in item.FollowingSingleProcessors)
                    pending.Push(following);
            }
        }

        /// <summary>
        /// Runs a detached step as a flow function: the parameters fill the inbound record in
        /// element order, and the value returned is the step's first output record.
        /// </summary>
        internal override object ProcessDetached(string functionName, object[] parameters)
        {
            if (Processor == null)
                return null;

            var record = new RecordObject(InboundMeta);
            var count = Math.Min(parameters?.Length ?? 0, InboundMeta?.Elements.Count ?? 0);
            for (var i = 0; i < count; i++)
                record.SetValue(i, parameters[i]);

            if (Processor is ISingleProcessor singleProcessor)
                return singleProcessor.Process(record);

            var previous = _DetachedResults;
            _DetachedResults = new List<IDataObject>();
            try
            {
                var task = new DataflowTask { Step = this, Mapped = record, Processed = record };
                RunProcessor(task);
                return _DetachedResults.FirstOrDefault();
            }
            finally
            {
                _DetachedResults = previous;
            }
        }
        #endregion

        #region End of input
        /// <summary>
        /// Passes end of input on to the processor once every preceding set step has completed.
        /// Steps with ordered input hand the streams that completed to their input stream manager.
        /// </summary>
        public void EndOfInput()
        {
            if (EndOfInputComplete)
                return;

            if (_InputStreams != null)
            {
                _InputStreams.EndOfInput();
                EndOfInputComplete = _InputStreams.EndInputComplete;
                return;
            }

            // Scoped and singleton steps are never ended by the pipeline, so they count as done.
            if (PrecedingSetProcessors.Any(item => !item.IsChainItemCompleted && !item.IsScopedTransformation && !item.Action.IsSingleton))
                return;

            if (Interlocked.Increment(ref _EndOfInputCalled) != 1)
                return;

            EndOfInputComplete = true;
            ProcessorEndOfInput();
        }

        /// <summary>
        /// Tells the processor which preceding steps have completed.
        /// </summary>
        public void ProcessorEndOfInput()
        {
            var completed = PrecedingSetProcessors
                .Where(item => item.IsChainItemCompleted)
                .Select(item => item.Action)
                .ToArray();

            var endOfInputComplete = _InputStreams?.EndInputComplete ?? true;

            try
            {
                (Processor as IAsyncProcessor)?.EndOfInput(completed, endOfInputComplete);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            // Processors that notify completion mark the step complete from their Completed event.
            if (endOfInputComplete && Processor is not INotifiesCompletion)
                MarkCompleted();
        }

        private void InputStreams_ItemSorted(object sender, InplaceSorterItemEventArgs e)
        {
            RunProcessor(e.Task);
        }

        private void InputStreams_Completed(object sender, EventArgs e)
        {
            EndOfInputComplete = true;

            if (Interlocked.Increment(ref _EndOfInputCalled) != 1)
                return;

            ProcessorEndOfInput();
        }

        private void Processor_Completed(object sender, EventArgs e)
        {
            MarkCompleted();
        }

        private void MarkCompleted()
        {
            if (IsChainItemCompleted)
                return;

            IsChainItemCompleted = true;
            WriteRecordsInfoToTrace();
        }

        /// <summary>
        /// Writes the step's record counts to the trace when the step completes.
        /// </summary>
        protected virtual void WriteRecordsInfoToTrace()
        {
            TraceWriter.WriteActionTrace(TraceEvent.ActionGeneral, Name,
                "{0}: {1} records received, {2} records processed, {3} with errors, {4} with warnings.",
                DisplayName, InputRecordCount, ProcessedRecordCount, ErrorRecordCount, WarningRecordCount);
        }
        #endregion

        #region Lifecycle
        protected override void OnReInitialize()
        {
            base.OnReInitialize();
            EndOfInputComplete = false;
            _EndOfInputCalled = 0;
        }

        protected override void OnClose()
        {
            _InputStreams?.Close();
            MapGroups.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            _InputStreams?.Terminate();
            MapGroups.Terminate();
            base.OnTerminate();
        }
        #endregion
    }
}
