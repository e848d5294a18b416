/*
 * Implements a merge join over two input streams, along with the shared base that routes tasks to
 * the left or right side and tracks when each side ends. Each JoinArm buffers incoming records in
 * a bounded queue and groups consecutive records that share a key. A background task pulls groups
 * from both arms, compares their first keys, and passes matched groups together or unmatched
 * groups alone to ProcessResultRelease. Pairing is only correct when each input arrives ordered by
 * its join key, because a group is released as soon as a different key appears. A null record
 * queued at end of input marks an arm's end.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Gives JoinArm access to the comparer and the cancellation token; derived classes receive
    /// released groups through ProcessResultRelease.
    /// </summary>
    abstract class JoinMergeProcessorBase : JoinProcessorBase
    {
        internal RecordComparer Comparer;

        internal JoinArm LeftArm;

        internal JoinArm RightArm;

        public CancellationToken Cancellation => Context.CancellationToken;

        protected JoinMergeProcessorBase(DataflowRuntimeContext context, DataflowItemDataJoinMergeBase join)
            : base(context, join)
        {
            LeftArm = new JoinArm(this, true);
            RightArm = new JoinArm(this, false);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The arms are created again here so each run starts with fresh queues and groups;
            // OnReset drops them.
            LeftArm = new JoinArm(this, true);
            RightArm = new JoinArm(this, false);

            BuildComparer();

            StartReleasing();
        }

        protected virtual void StartReleasing()
        {
            // The merge loop runs on its own long-running task and consumes what ProcessLeft and
            // ProcessRight queue.
            System.Threading.Tasks.Task.Factory.StartNew(_ => StartReleaseTask(), TaskCreationOptions.LongRunning,
                Context.CancellationTokenSource.Token);
        }

        protected override void OnReset()
        {
            base.OnReset();
            LeftArm = RightArm = null;
        }

        protected void BuildComparer()
        {
            Comparer = new RecordComparer(JoinMerge.GetLeftKeyIndexes(), JoinMerge.GetRightKeyIndexes(), JoinMerge.IsCaseSensitive);
        }

        protected override void ProcessLeft(IDataflowTask task)
        {
            LeftArm.Process(task.Mapped);
        }

        protected override void ProcessRight(IDataflowTask task)
        {
            RightArm.Process(task.Mapped);
        }

        protected virtual void StartReleaseTask()
        {
            try
            {
                // Each pass reads the left arm until its key group is complete, then the right
                // arm, and releases the front groups once both are complete. Example: left keys
                // 1,1,2 and right keys 1,3 release (1,1 | 1), then (2 | none), then (none | 3).
                while (!LeftArm.Eof || !RightArm.Eof)
                {
                    if (!LeftArm.KeyComplete)
                    {
                        LeftArm.GetNextRecord();
                    }
                    else if (!RightArm.KeyComplete)
                    {
                        RightArm.GetNextRecord();
                    }

                    if (LeftArm.KeyComplete && RightArm.KeyComplete)
                    {
                        ProcessRelease();
                    }
                }

                // After both ends, groups still held in Items are released one per pass until both
                // arms are empty.
                while (LeftArm.Items.Count > 0 || RightArm.Items.Count > 0)
                {
                    ProcessRelease();
                }

                // Completion is raised only on a normal finish; cancellation leaves the method
                // without raising it.
                RaiseCompleted();
            }
            catch (OperationCanceledException)
            {
                // Canceled
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        protected void ProcessRelease()
        {
            // When one side holds no records, the other side's group is released unmatched.
            if (LeftArm.Items.Count == 0)
            {
                ProcessRelease(EmptyArray, RightArm.Items.ToArray());
                return;
            }

            if (RightArm.Items.Count == 0)
            {
                ProcessRelease(LeftArm.Items.ToArray(), EmptyArray);
                return;
            }

            if (LeftArm.Items.Count == 0 || RightArm.Items.Count == 0)
            {
                return;
            }

            var res = Compare(LeftArm, RightArm);

            // Equal keys release both groups together. A greater left key means the right group
            // has no partner, and a smaller one means the left group has none; only the smaller
            // side is released, so the larger key can still meet later records.
            if (res == 0)
            {
                ProcessRelease(LeftArm.Items.ToArray(), RightArm.Items.ToArray());
            }
            else if (res > 0)
            {
                ProcessRelease(EmptyArray, RightArm.Items.ToArray());
            }
            else
            {
                ProcessRelease(LeftArm.Items.ToArray(), EmptyArray);
            }
        }

        private void ProcessRelease(JoinObject[] leftItems, JoinObject[] rightItems)
        {
            var jfr = new JoinForRelease
            {
                Left = leftItems,
                Right = rightItems
            };

            // Only arms whose group was released are cleared, and the other arm keeps its group
            // for the next comparison. The reference comparison with the shared EmptyArray tells
            // these cases apart.
            if (leftItems != EmptyArray)
            {
                LeftArm.ClearCollection();
            }

            if (rightItems != EmptyArray)
            {
                RightArm.ClearCollection();
            }

            ProcessResultRelease(jfr);
        }


        internal int Compare(JoinArm left, JoinArm right)
        {
            // Keys are compared on the first record of each group, since every record in a group
            // shares that key.
            var leftObject = left.Items[0].Data;
            var rightObject = right.Items[0].Data;

            return Comparer.Compare(leftObject, rightObject);
        }

        /// <summary>
        /// Does nothing at this level; derived processors produce output from each released pair.
        /// </summary>
        protected virtual void ProcessResultRelease(JoinForRelease jfr)
        {
        }

        protected override void RightEndOfInput()
        {
            // A null pushed into the arm is the end marker that GetNextRecord turns into Eof.
            RightArm.Process(null);
        }

        protected override void LeftEndOfInput()
        {
            LeftArm.Process(null);
        }

        static readonly JoinObject[] EmptyArray = Array.Empty<JoinObject>();
    }

    class JoinArm
    {
        /// <summary>
        /// Limit on records held for one key value, checked when a held record starts a new group.
        /// </summary>
        private const int MaxSingleKeyItems = 1000;

        private readonly KeyComparer _selfComparer;

        private readonly JoinMergeProcessorBase Processor;

        /// <summary>
        /// First record of the next key, seen while filling the group; while it is set, the group
        /// counts as complete.
        /// </summary>
        private IDataObject _lastItem;

        private int ItemsReceived;

        public bool Eof;

        /// <summary>
        /// Bounded to 2000 records, so producers wait when the merge loop falls behind.
        /// </summary>
        private readonly System.Collections.Concurrent.BlockingCollection<IDataObject> InputRecords =
            new System.Collections.Concurrent.BlockingCollection<IDataObject>(2000);

        /// <summary>
        /// Current group: consecutive records whose key equals that of Items[0].
        /// </summary>
        public readonly List<JoinObject> Items = new List<JoinObject>();

        public JoinArm(JoinMergeProcessorBase processor, bool isLeft)
        {
            Processor = processor;

            // Compares records within this arm by its own side's key indexes, with no descending
            // flags.
            _selfComparer = isLeft
                ? KeyComparer.Create(processor.JoinMerge.GetLeftKeyIndexes(), processor.JoinMerge.IsCaseSensitive, null)
                : KeyComparer.Create(processor.JoinMerge.GetRightKeyIndexes(), processor.JoinMerge.IsCaseSensitive, null);
        }

        public bool KeyComplete => Eof || _lastItem != null;
        
        public bool CartesianThresholdReached => Items.Count >= MaxSingleKeyItems;

        /// <summary>
        /// Reads Items[0], so the current group must not be empty.
        /// </summary>
        internal bool IsAnyKeyNull => _selfComparer.IsAnyKeyNull(Items[0].Data);

        public void Process(IDataObject obj)
        {
            try
            {
                if (obj is null)
                {
                    // Null is queued as the end marker, waiting for room if the queue is full.
                    InputRecords.Add(default, Processor.Cancellation);
                    return;
                }

                if (Processor.Cancellation.IsCancellationRequested)
                {
                    return;
                }

                Interlocked.Increment(ref ItemsReceived);

                var added = false;
                // Retries in 100 ms slices, so a full queue does not block past cancellation or
                // after adding has been completed.
                while (!Processor.Cancellation.IsCancellationRequested && (!added && !InputRecords.IsAddingCompleted))
                {
                    added = InputRecords.TryAdd(obj, 100, Processor.Cancellation);
                }
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
        }

        public void GetNextRecord()
        {
            if (Eof)
            {
                return;
            }

            try
            {
                // Take blocks until a record arrives; cancellation, or a completed and empty
                // queue, ends the arm as Eof.
                var nextRecord = InputRecords.Take(Processor.Cancellation);

                if (nextRecord is null)
                {
                    Eof = true;
                    return;
                }

                // Do we have a key match?
                if (IsKeyMatch(nextRecord))
                {
                    // The first record, or one with the same key, joins the group; a record with a
                    // different key is held in _lastItem, which completes the group.
                    Items.Add(new JoinObject(nextRecord));
                    return;
                }

                _lastItem = nextRecord;
            }
            catch (OperationCanceledException)
            {
                Eof = true;
            }
            catch (InvalidOperationException)
            {
                Eof = true;
            }
        }

        private void AddItem(IDataObject obj)
        {
            if (Items.Count >= MaxSingleKeyItems)
            {
                // Going past the limit fails the join with a TransferException naming this
                // processor.
                throw new TransferException(
                    string.Format(
                        Messages.MaximumNumberOfItemsForAKeyValueExceeded_ForJoinsNumberOfItemsForASingleKeyValueCannotExceedP0
                            .Text, MaxSingleKeyItems), Processor.Name);
            }

            Items.Add(new JoinObject(obj));
        }

        private bool IsKeyMatch(IDataObject obj)
        {
            if (Items.Count == 0)
            {
                // An empty group accepts any record as its first.
                return true;
            }

            return _selfComparer.Compare(Items[0].Data, obj) == 0;
        }

        internal void ClearCollection()
        {
            // Drops the released group and starts the next one with the held record; this makes
            // KeyComplete false again until the following key or the end arrives.
            Items.Clear();
            if (_lastItem != null)
            {
                AddItem(_lastItem);
                _lastItem = null;
            }
        }
    }

    class JoinObject
    {
        public readonly IDataObject Data;

        public bool EverReleased;

        public JoinObject(IDataObject data)
        {
            Data = data;
        }
    }

    class JoinForRelease
    {
        public JoinObject[] Left;

        public JoinObject[] Right;
    }

    abstract class JoinProcessorBase : AsyncSetProcessorBase
    {
        internal readonly DataflowItemDataJoinMergeBase JoinMerge;
        internal readonly string LeftAction;
        internal readonly string RightAction;
        protected readonly object Locker = new object();

        protected JoinProcessorBase(DataflowRuntimeContext context, DataflowItemDataJoinMergeBase join) : base(join.Name)
        {
            Context = context;
            JoinMerge = join;
            // Left and right are identified by the top meta names of the two anchors, which are
            // compared with the names of finished preceding actions.
            LeftAction = join.LeftAnchor.NonDefaultTopMetaName;
            RightAction = join.RightAnchor.NonDefaultTopMetaName;
        }

        protected bool IsLeftEof { get; private set; }

        protected bool IsRightEof { get; private set; }

        protected override void OnReset()
        {
            base.OnReset();
            IsLeftEof = IsRightEof = false;
        }

        public override void Process(IDataflowTask task)
        {
            try
            {
                if (IsTerminating)
                {
                    return;
                }

                // Map group 0 is treated as the left input and every other group as the right.
                if (task.MapGroupIndex == 0)
                {
                    ProcessLeft(task);
                    return;
                }
                ProcessRight(task);
            }
            catch (Exception ex)
            {
                // Failures while handling a task are raised as unhandled exceptions instead of
                // propagating to the caller.
                RaiseUnhandledException(ex);
            }
        }

        protected abstract void ProcessRight(IDataflowTask obj);

        protected abstract void ProcessLeft(IDataflowTask obj);

        public sealed override void EndOfInput(FlowDocumentItemAction[] precedingCompletedTasks, bool endOfInputComplete)
        {
            // Once both sides have ended, or during termination, further calls are ignored.
            if (IsTerminating || IsLeftEof && IsRightEof)
            {
                return;
            }

            // The lock keeps concurrent calls from ending a side twice, so each side's end handler
            // runs at most once.
            lock (Locker)
            {
                foreach (var item in precedingCompletedTasks)
                {
                    if (item.Name == LeftAction && !IsLeftEof)
                    {
                        LeftEndOfInput();
                        IsLeftEof = true;
                    }

                    if (item.Name == RightAction && !IsRightEof)
                    {
                        RightEndOfInput();
                        IsRightEof = true;
                    }

                    if (item.Name != LeftAction && item.Name != RightAction)
                    {
                        // A finished predecessor that matches neither anchor is reported as an
                        // error.
                        RaiseUnhandledException(new TransferException($"{Name}: Link start action was not set.", Name));
                    }
                }
            }
        }

        protected virtual void RightEndOfInput()
        {
        }

        protected virtual void LeftEndOfInput()
        {
        }
    }
}
