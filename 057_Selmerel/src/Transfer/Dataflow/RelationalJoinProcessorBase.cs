/*
 * Runs a merge join over two input arms and releases joined records one at a time.
 * StartReleaseTask reads each arm until it holds a complete group for one key value, then calls
 * ReleaseJoin to apply the inner, left, right or full outer rule to the current groups. Once both
 * inputs end, it drains whatever groups remain. Each rule compares the group keys, drops or emits
 * unmatched groups as its join type requires, and pairs equal groups through ReleaseJoinAndClear.
 * Every emitted row passes through ReleaseResult, BuildJoinedObject and BuildOutputRecord, which
 * merge right-side values into the left record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    internal class RelationalJoinProcessorBase : JoinMergeProcessorBase
    {
        internal readonly RelationalJoinType JoinType;

        protected RelationalJoinProcessorBase(
            DataflowRuntimeContext context, DataflowItemDataJoinMergeBase join, RelationalJoinType joinType)
            : base(context, join)
        {
            JoinType = joinType;
        }

        internal void ReleaseJoin()
        {
            // Any value outside the four join types throws a TransferException naming this step.
            switch (JoinType)
            {
                case RelationalJoinType.Inner:
                    ProcessInner();
                    break;
                case RelationalJoinType.LeftOuter:
                    ProcessLeftOuter();
                    break;
                case RelationalJoinType.RightOuter:
                    ProcessRightOuter();
                    break;
                case RelationalJoinType.FullOuter:
                    ProcessFullOuter();
                    break;
                default:
                    throw new TransferException(string.Format(Localizable.Messages.InvalidJoinTypeP0.Text, JoinType), Name);
            }
        }

        protected override void StartReleaseTask()
        {
            try
            {
                // Runs while either input still has records; a completed key group on either side
                // triggers a release before more is read.
                while (!LeftArm.Eof || !RightArm.Eof)
                {
                    if (LeftArm.KeyComplete || RightArm.KeyComplete)
                        ReleaseJoin();

                    // An arm reads on only while it has input left, its current group is
                    // incomplete and it has not reached the cartesian threshold.
                    if (!LeftArm.Eof && !LeftArm.KeyComplete && !LeftArm.CartesianThresholdReached)
                        LeftArm.GetNextRecord();
                    if (!RightArm.Eof && !RightArm.KeyComplete && !RightArm.CartesianThresholdReached)
                        RightArm.GetNextRecord();

                    // One arm at the threshold lets the loop continue; only both arms at the
                    // threshold end the dataflow with an exception.
                    if (LeftArm.CartesianThresholdReached && RightArm.CartesianThresholdReached)
                    {
                        throw new TransferException(
                            $"{JoinMerge.TransformationType} {JoinMerge.Name} : Both left and right sides exceeded maximum allowable number of records (1000) for the same key values. Dataflow will be terminated."
                        );
                    }
                }

                // After both inputs end, the remaining groups are released until both arms are
                // empty.
                while (LeftArm.Items.Count > 0 || RightArm.Items.Count > 0)
                {
                    ReleaseJoin();
                }

                // Completion is raised only after a normal drain. Cancellation ends the task
                // silently, and other exceptions go to RaiseUnhandledException.
                RaiseCompleted();
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) { RaiseUnhandledException(ex); }
        }


        private void ProcessInner()
        {
            // Once either side is exhausted with nothing buffered, no further inner match can
            // occur, so both buffers are discarded.
            if ((LeftArm.Eof && LeftArm.Items.Count == 0) || (RightArm.Eof && RightArm.Items.Count == 0))
            {
                LeftArm.ClearCollection();
                RightArm.ClearCollection();
                return;
            }

            if (LeftArm.Items.Count == 0 || RightArm.Items.Count == 0) return;

            // we don't need to check each individual key, if one is null, we can move on
            if (LeftArm.IsAnyKeyNull || RightArm.IsAnyKeyNull)
            {
                if (LeftArm.IsAnyKeyNull) LeftArm.ClearCollection();
                if (RightArm.IsAnyKeyNull) RightArm.ClearCollection();
                return;
            }

            // A positive result means the left key sorts after the right, so the right group is
            // dropped and the right arm reads on; a negative result drops the left group instead.
            // With left key 5 and right key 3, the right group is cleared.
            var comparison = Compare(LeftArm, RightArm);

            if (comparison > 0) { RightArm.ClearCollection(); return; }
            if (comparison < 0) { LeftArm.ClearCollection(); return; }

            ReleaseJoinAndClear();
        }

        private void ProcessLeftOuter()
        {
            // Without left records, right groups can never be emitted, so they are discarded. Once
            // the right side is exhausted, each buffered left record not already joined is emitted
            // alone.
            if (LeftArm.Eof && LeftArm.Items.Count == 0)
            {
                RightArm.ClearCollection();
                return;
            }

            if (LeftArm.Items.Count == 0) return;

            if (RightArm.Eof && RightArm.Items.Count == 0)
            {
                ReleaseLeftIfNeverReleased();
                return;
            }

            if (RightArm.Items.Count == 0) return;

            // A null in any left key makes the left group unmatched, so it is emitted on its own;
            // a null in a right key drops the right group.
            if (LeftArm.IsAnyKeyNull) { ReleaseLeftIfNeverReleased(); return; }
            if (RightArm.IsAnyKeyNull) { RightArm.ClearCollection(); return; }

            var comparison = Compare(LeftArm, RightArm);

            if (comparison > 0) { RightArm.ClearCollection(); return; }
            if (comparison < 0) { ReleaseLeftIfNeverReleased(); return; }

            ReleaseJoinAndClear();
        }

        private void ProcessRightOuter()
        {
            if (RightArm.Eof && RightArm.Items.Count == 0)
            {
                LeftArm.ClearCollection();
                return;
            }

            if (RightArm.Items.Count == 0) return;

            if (LeftArm.Eof && LeftArm.Items.Count == 0)
            {
                ReleaseRightIfNeverReleased();
                return;
            }

            if (LeftArm.Items.Count == 0) return;

            if (RightArm.IsAnyKeyNull) { ReleaseRightIfNeverReleased(); return; }
            if (LeftArm.IsAnyKeyNull) { LeftArm.ClearCollection(); return; }

            var comparison = Compare(LeftArm, RightArm);

            // This mirrors the left outer rule: here a positive comparison means the right group
            // has no left match, so it is emitted alone.
            if (comparison > 0) { ReleaseRightIfNeverReleased(); return; }
            if (comparison < 0) { LeftArm.ClearCollection(); return; }

            ReleaseJoinAndClear();
        }

        /// <summary>
        /// EverReleased skips rows that were already paired, so a right row joined earlier is not
        /// emitted again as unmatched.
        /// </summary>
        private void ReleaseRightIfNeverReleased()
        {
            foreach (var right in RightArm.Items.Where(right => !right.EverReleased))
                ReleaseResult(null, right);

            RightArm.ClearCollection();
        }

        private void ProcessFullOuter()
        {
            if (LeftArm.Eof && LeftArm.Items.Count == 0)
            {
                ReleaseRightIfNeverReleased();
                return;
            }

            if (LeftArm.Items.Count == 0) return;

            if (RightArm.Eof && RightArm.Items.Count == 0)
            {
                ReleaseLeftIfNeverReleased();
                return;
            }

            if (RightArm.Items.Count == 0) return;

            // Groups with null keys, and groups with no match on the other side, are emitted alone
            // from their own side; equal keys are joined.
            if (RightArm.IsAnyKeyNull) { ReleaseRightIfNeverReleased(); return; }
            if (LeftArm.IsAnyKeyNull) { ReleaseLeftIfNeverReleased(); return; }

            var comparison = Compare(LeftArm, RightArm);

            if (comparison > 0) { ReleaseRightIfNeverReleased(); return; }
            if (comparison < 0) { ReleaseLeftIfNeverReleased(); return; }

            ReleaseJoinAndClear();
        }

        private void ClearCollectionsIfDone()
        {
            // After pairing, a side whose group is complete keeps its rows to meet later records
            // of the same key from the other side. The other side's rows, already paired with all
            // of them, are cleared, and when both groups are complete both are cleared.
            if (LeftArm.KeyComplete) RightArm.ClearCollection();
            if (RightArm.KeyComplete) LeftArm.ClearCollection();
        }

        private void ReleaseJoinAndClear()
        {
            // Each left row is paired with each right row, so two left and three right rows give
            // six results.
            foreach (var left in LeftArm.Items)
            {
                foreach (var right in RightArm.Items)
                {
                    ReleaseResult(left, right);

                    left.EverReleased = true;
                    right.EverReleased = true;
                }
            }

            ClearCollectionsIfDone();
        }

        private void ReleaseLeftIfNeverReleased()
        {
            foreach (var left in LeftArm.Items.Where(left => !left.EverReleased))
                ReleaseResult(left, null);

            LeftArm.ClearCollection();
        }

        protected virtual void ReleaseResult(JoinObject left, JoinObject right)
        {
            var result = BuildJoinedObject(left, right);
            if (result != null)
            {
                RaiseTaskCompleted(result);
            }
        }

        public RecordObject BuildJoinedObject(JoinObject left, JoinObject right)
        {
            // A single-sided call passes that record through alone; otherwise the two records are
            // merged. Each side that is released is flagged EverReleased.
            if (left?.Data != null && right?.Data == null)
            {
                var result = BuildOutputRecord((RecordObject)left.Data, null);
                left.EverReleased = true;
                return result;
            }

            if (right?.Data != null && left?.Data == null)
            {
                var result = BuildOutputRecord(null, (RecordObject)right.Data);
                right.EverReleased = true;
                return result;
            }

            var joined = BuildOutputRecord((RecordObject)left.Data, (RecordObject)right.Data);
            left.EverReleased = true;
            right.EverReleased = true;
            return joined;
        }

        protected virtual RecordObject BuildOutputRecord(RecordObject left, RecordObject right)
        {
            // With one side missing, the present record is returned unchanged.
            if (right == null) return left ?? null;
            if (left == null) return right;

            // Right-side values are written into the left record at each RightDestinations element
            // index, and the right record's messages are appended, so the result carries both.
            var leftObj = Context.GetFromCacheOrCreate(left);

            var join = (DataflowItemDataRelationalJoin)JoinMerge;

            foreach (var rawPath in join.RightDestinations)
            {
                leftObj.SetValue(rawPath.ElementIndex, right.GetValue(rawPath.ElementIndex));
            }

            leftObj.Messages.AddRange(right.Messages);

            return leftObj;
        }
    }
}
