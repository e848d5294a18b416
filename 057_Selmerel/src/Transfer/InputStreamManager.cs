/*
 * Manages the input side of one dataflow chain item. It keeps one InputStream per preceding set
 * processor and tracks when each stream has received end of input. Depending on the item's action
 * data, it can send records through a per-stream in-place sorter, or check that records arrive
 * sorted and distinct. OnInitialize builds the streams. CanProcess then decides, for each task,
 * whether it proceeds now or goes to a sorter; sorted records come back through ItemSorted as new
 * tasks. EndOfInput flags the upstream actions that have finished and queues CallEndOfInput on
 * background tasks. Completion is raised from CallEndOfInput or from the sorter Completed handler.
 */
using System.Diagnostics;
using System.Collections.Concurrent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;


namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {Name}")]
    internal class InputStreamManager : AsyncProcessorBase, INotifiesCompletion
    {
        /// <summary>
        /// Supplies the action data, map groups, preceding set processors and shared task pool that
        /// every step below relies on.
        /// </summary>
        private readonly DataflowChainItem ChainItem;

        /// <summary>
        /// Null when the action data does not implement the interface, so each use is guarded by a
        /// null check or by a flag derived from it.
        /// </summary>
        private IRequiresOrderedInput Item =>
            ChainItem.Action.ItemData as IRequiresOrderedInput;
        private INeedsInplaceSorting InplaceSortItem =>
            ChainItem.Action.ItemData as INeedsInplaceSorting;

        private bool RequiresInplaceSorting { get; }
        private bool RequiresSortedInput { get; }
        private bool RequiresDistinctInput { get; }
        /// <summary>
        /// With no streams, only the flag set by EndOfInput counts. Otherwise every stream must
        /// have been flagged; an empty list would report true too early.
        /// </summary>
        public bool EndInputComplete =>
            InputStreams.Count == 0
            ? _EndOfInputReceived
            : InputStreams.EndInputComplete;

        private bool _EndOfInputReceived;

        /// <summary>
        /// Two separate locks: _Locker serialises the flagging of streams in EndOfInput, while
        /// _EndInputLocker serialises the background CallEndOfInput workers.
        /// </summary>
        private readonly object _EndInputLocker = new();
        private readonly object _Locker = new();

        private readonly InputStreamList InputStreams = [];


        public InputStreamManager(DataflowChainItem chainItem, IFlowRuntimeContext context)
        {
            Context = context;

            Name = chainItem.Name;
            ChainItem = chainItem;

            // PerformInplaceSort is indexed by map group, so one sorting group is enough to turn
            // on in-place sorting for the whole item.
            RequiresInplaceSorting = InplaceSortItem != null && InplaceSortItem.PerformInplaceSort.AreAnyEqual(true);
            // In-place sorting also counts as needing sorted input, but only when the action data
            // supports ordered input at all.
            RequiresSortedInput = Item != null && (Item.InputOrder == InputOrderType.Sorted || RequiresInplaceSorting);
            RequiresDistinctInput = chainItem.Action.ItemData is IRequiresDistinctInput;
        }

        /// <summary>
        /// Without map groups the stream gets no comparer and no sorter, and keeps
        /// SortProcessorCompleted at its default of true.
        /// </summary>
        private InputStream SetupInputStream(int index)
        {
            var stream = new InputStream();

            if (ChainItem.MapGroups == null)
                return stream;

            var actionName = ChainItem.PrecedingSetProcessors[index].Name;
            var mgIndex = ChainItem.MapGroups.GetMapGroupIndex(actionName);
            // If the action is in no map group, the stream index picks the comparer and sort flag
            // instead, and MapGroupIndex stays 0. For example, the processor at index 2 would use
            // comparers[2].
            if (mgIndex < 0)
                mgIndex = index;
            else
            {
                stream.MapGroupIndex = mgIndex;
                // This back-link lets CanProcess and CheckForSorted find a task's stream from its
                // map group index.
                ChainItem.MapGroups[mgIndex].InputStreamIndex = index;
            }

            var comparers = Item?.GetComparers();
            // An empty or missing comparer array leaves the stream without a comparer. Any other
            // array is indexed by mgIndex and must be long enough for it.
            stream.Comparer = comparers == null || comparers.Length == 0 ? null : comparers[mgIndex];

            if (InplaceSortItem != null && InplaceSortItem.PerformInplaceSort[mgIndex])
            {
                var sorter = stream.InplaceSorter = new InplaceSortProcessor(Context, stream.Comparer, ChainItem.InboundMeta, index, actionName, RequiresDistinctInput)
                {
                    Name = ChainItem.Name
                };
                sorter.TaskCompleted += DataflowChainItemSortManager_TaskCompleted;
                sorter.Completed += DataflowChainItemSortManager_Completed;
                sorter.UnhandledException += (_, info) => RaiseUnhandledException(info);
                sorter.Initialize();

                // Stays false until the sorter raises Completed, which holds back
                // SortProcessorsCompleted.
                stream.SortProcessorCompleted = false;
            }
            else
                stream.SortProcessorCompleted = true;

            return stream;
        }

        #region AsyncProcessorBase implementation
        protected override void OnInitialize()
        {
            for (int i = 0; i < ChainItem.PrecedingSetProcessors.Count; i++)
            {
                var stream = SetupInputStream(i);
                InputStreams.Add(stream);
            }
        }
        #endregion
        /// <summary>
        /// Can be called repeatedly; each call picks up the upstream actions that have finished
        /// since the last call.
        /// </summary>
        internal void EndOfInput()
        {
            if (EndInputComplete)
                return;

            // With no input streams there is nothing to wait for, so completion is raised
            // immediately.
            if (InputStreams.Count == 0)
            {
                _EndOfInputReceived = true;
                RaiseCompleted();
                return;
            }

            if (IsCompleted)
                return;

            lock (_Locker)
            {
                if (InputStreams.EndInputComplete)
                    return;

                // Passing false ignores sorter state, so only the upstream action's own completion
                // is considered here.
                var actionsCompleted = GetActionsCompleted(false);
                foreach (var action in actionsCompleted)
                {
                    var index = ChainItem.PrecedingSetProcessors.IndexOf(action.Name);
                    // The flag stops a later EndOfInput call from scheduling the same stream
                    // twice.
                    if (!InputStreams[index].EndOfInputReceived)
                    {
                        InputStreams[index].EndOfInputReceived = true;
                        void call() => CallEndOfInput(index);
                        // Runs off the caller's thread and can be cancelled through the flow
                        // context's token before it starts.
                        Task.Factory.StartNew(call, Context.CancellationToken);
                    }
                }
            }
        }
        /// <summary>
        /// With withSorter true, an action counts only once its stream's sorter has also finished.
        /// A stream without a sorter counts as finished.
        /// </summary>
        internal FlowDocumentItemAction[] GetActionsCompleted(bool withSorter)
        {
            var endActions = new List<FlowDocumentItemAction>();
            for (int i = 0; i < ChainItem.PrecedingSetProcessors.Count; i++)
            {
                var action = ChainItem.PrecedingSetProcessors[i];
                var sorterIsDone = !withSorter || InputStreams[i] == null || InputStreams[i].SortProcessorCompleted;
                var actionEndInputComplete = action.IsChainItemCompleted && sorterIsDone;
                if (actionEndInputComplete)
                    endActions.Add(action.Action);
            }
            return endActions.ToArray();
        }
        private void CallEndOfInput(int index)
        {
            // IsCompleted is checked before and again inside the lock, because another worker may
            // complete the manager while this one waits.
            if (IsCompleted)
                return;

            lock (_EndInputLocker)
            {
                try
                {
                    if (IsCompleted)
                        return;

                    // A sorting stream hands end of input to its sorter on another task.
                    // Completion then arrives later through the sorter's Completed event.
                    if (InputStreams[index].InplaceSorter != null)
                    {
                        void call() => CallEndOfInputForSortProc(index);
                        Task.Factory.StartNew(call);
                    }
                    else if (!RequiresInplaceSorting && EndInputComplete)
                        RaiseCompleted();
                    else
                        ChainItem.ProcessorEndOfInput();
                }
                catch (Exception ex)
                {
                    RaiseUnhandledException(ex);
                }
            }
        }
        #region Sort processor related
        public event EventHandler<InplaceSorterEventArgs> InplaceSorterCompleted;
        /// <summary>
        /// Flags the sorter's stream and announces it only once per stream. The manager completes
        /// when every sorter is done and every stream has received end of input.
        /// </summary>
        private void DataflowChainItemSortManager_Completed(object sender, EventArgs e)
        {
            var index = ((InplaceSortProcessor)sender).Index;
            if (!InputStreams[index].SortProcessorCompleted)
            {
                InputStreams[index].SortProcessorCompleted = true;
                InplaceSorterCompleted?.Invoke(this, new InplaceSorterEventArgs());
            }

            if (InputStreams.SortProcessorsCompleted && EndInputComplete)
                RaiseCompleted();
        }
        public event EventHandler<InplaceSorterItemEventArgs> ItemSorted;
        /// <summary>
        /// Wraps each record coming out of a sorter in a pooled task, tagged with that stream's map
        /// group.
        /// </summary>
        private void DataflowChainItemSortManager_TaskCompleted(object sender, ProcessorEventArgs e)
        {
            var index = ((InplaceSortProcessor)sender).Index;
            ItemSorted?.Invoke(this, new InplaceSorterItemEventArgs
            {
                Task = CreateTask((RecordObject)e.Value, index)
            });
        }
        /// <summary>
        /// Returns false when the task has been handed to a sorter, after putting its mapped record
        /// into the context cache. Assumes MapGroups is set.
        /// </summary>
        public bool CanProcess(IDataflowTask task)
        {
            var streamIndex = ChainItem.MapGroups[task.MapGroupIndex].InputStreamIndex;
            if (RequiresInplaceSorting && InputStreams.Count > 0 && InplaceSortItem.PerformInplaceSort[task.MapGroupIndex])
            {
                InputStreams[streamIndex].InplaceSorter.Process(task);
                Context.DepositToCache(task.Mapped);
                return false;
            }
            if (RequiresSortedInput)
            {
                // An ordering or duplicate problem is reported through the unhandled-exception
                // event, but the task still goes ahead.
                CheckForSorted(task);
                return true;
            }

            return true;
        }
        private DataflowTask CreateTask(RecordObject obj, int index)
        {
            var task = ChainItem.SharedResources.TaskPool.Take(ChainItem);
            task.MapGroupIndex = InputStreams[index].MapGroupIndex;
            task.Mapped = obj;

            return task;
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Terminates the sorters before the base termination runs.
        /// </summary>
        protected override void OnTerminate()
        {
            var inplaceStreams = InputStreams.Where(stream => stream.InplaceSorter != null);
            foreach (var stream in inplaceStreams)
                stream.InplaceSorter.Terminate();

            base.OnTerminate();
        }

        /// <summary>
        /// Closes each stream's sorter before the base close.
        /// </summary>
        protected override void OnClose()
        {
            foreach (var stream in InputStreams)
                stream.InplaceSorter?.Close();

            base.OnClose();
        }

        /// <summary>
        /// A cancelled sort is dropped quietly; any other failure goes to the unhandled-exception
        /// event.
        /// </summary>
        private void CallEndOfInputForSortProc(int index)
        {
            try
            {
                var processor = InputStreams[index].InplaceSorter;
                processor.EndOfInput(null, true);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }
        /// <summary>
        /// Each stream remembers its last record, so ordering is checked per stream rather than
        /// across streams.
        /// </summary>
        private void CheckForSorted(IDataflowTask task)
        {
            if (!RequiresSortedInput || InputStreams.Count == 0)
                return;

            var obj = task.Mapped;

            if (obj == null)
                RaiseUnhandledException(new TransferException(Localization.Localizable.Messages.InputStreamManagerReceivedNullInMappedObject.Text, Name));

            var inputStream = InputStreams[ChainItem.MapGroups[task.MapGroupIndex].InputStreamIndex];
            var previousValue = inputStream._PreviousValues;
            var comparer = inputStream.Comparer;
            CheckForSorted(obj, previousValue, comparer);
            inputStream._PreviousValues = obj;
        }
        /// <summary>
        /// The first record of a stream has no predecessor and is not checked. A positive
        /// comparison means the previous record sorts after this one. For example, previous key 5
        /// and current key 3 give a positive result and report a sort error. Equal keys are an
        /// error only when distinct input is required.
        /// </summary>
        private void CheckForSorted(IDataObject obj, IDataObject previousValue, KeyComparer comparer)
        {
            if (previousValue == null)
                return;

            var lastCompare = comparer.Compare(previousValue, obj);
            if (lastCompare > 0)
            {
                var msg = string.Format("{0} requires records to be sorted by field(s) {1}. " +
                    "However, data is not sorted by the specified field(s).", ChainItem.Name, comparer.BuildKeyString(obj.Meta));

                RaiseUnhandledException(new TransferException(msg, Name));
            }
            else if (lastCompare == 0 && RequiresDistinctInput)
            {
                var msg = string.Format("{0} requires records to be distinct on fields {1}. " +
                    "However, duplicate values were found.", ChainItem.Name, comparer.BuildKeyString(obj.Meta));

                RaiseUnhandledException(new TransferException(msg, Name));
            }
        }
    }
    internal class InplaceSorterEventArgs : EventArgs { }
    internal class InplaceSorterItemEventArgs : EventArgs
    {
        public DataflowTask Task;
    }

    internal class InputStreamList : List<InputStream>
    {
        public bool EndInputComplete => this.All(stream => stream.EndOfInputReceived);
        /// <summary>
        /// All returns true for an empty list.
        /// </summary>
        public bool SortProcessorsCompleted => this.All(stream => stream.SortProcessorCompleted);
    }
    internal class InputStream
    {
        public IDataObject _PreviousValues;
        public KeyComparer Comparer;
        public bool EndOfInputReceived;
        public InplaceSortProcessor InplaceSorter;
        public int MapGroupIndex;
        /// <summary>
        /// Defaults to true, so streams without a sorter never hold back SortProcessorsCompleted.
        /// </summary>
        public bool SortProcessorCompleted = true;
    }
}
