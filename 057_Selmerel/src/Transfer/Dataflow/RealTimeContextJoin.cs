/*
 * Buffers the left and right rows of a relational join for one scope and produces the joined rows
 * on release. Rows arrive through either Process overload, are split by map group index and
 * wrapped in JoinObject. Release picks the inner, left outer, right outer or full outer routine
 * from the processor's join type. Each routine compares every left row with every right row using
 * the processor's comparer, so the work grows with left count times right count. The processor's
 * BuildJoinedObject creates each output row.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	class RealTimeContextJoin : IScopedProcessContext
    {
        readonly RelationalJoinProcessorBase Processor;

        public List<JoinObject> Left = new System.Collections.Generic.List<JoinObject>();
        public List<JoinObject> Right = new System.Collections.Generic.List<JoinObject>();
        
        public RealTimeContextJoin(RelationalJoinProcessorBase processor)
        {
            Processor = processor;
        }

        /// <summary>
        /// mapGroup 0 is the left input; any other value, such as 1, goes to the right.
        /// </summary>
        public void Process(IDataObject mapped, int mapGroup = 0, IRtDataflowTask task = null)
        {
            if (mapGroup == 0)
            {
                ProcessLeft(mapped);
            }
            else
            {
                ProcessRight(mapped);
            }
        }

        public void ProcessLeft(IDataObject obj)
        {
            Left.Add(new JoinObject(obj));
        }

        public void ProcessRight(IDataObject obj)
        {
            Right.Add(new JoinObject(obj));
        }

        /// <summary>
        /// Right outer: for each right row, emits its matches against every left row, then a
        /// right-only row if that row's EverReleased flag is still false after those matches.
        /// </summary>
        IEnumerable<IDataObject> RightOuter()
        {
            var joined = new List<IDataObject>();

            foreach (var right in Right)
            {
                joined.AddRange(Left.Where(left => Processor.Comparer.Compare(left.Data, right.Data) == 0)
                    .Select(left => Processor.BuildJoinedObject(left, right)));
                if (!right.EverReleased)
                {
                    joined.Add(Processor.BuildJoinedObject(null, right));
                }
            }
            // Materialized into an array, so all rows are built during Release. Inner and
            // FullOuter are lazy iterators and build rows only as the caller enumerates.
            return joined.ToArray();
        }

        /// <summary>
        /// Left outer mirrors RightOuter: matches per left row, then a left-only row while
        /// EverReleased is false.
        /// </summary>
        IEnumerable<IDataObject> LeftOuter()
        {
            var joined = new List<IDataObject>();

            foreach (var left in Left)
            {
                joined.AddRange(Right.Where(right => Processor.Comparer.Compare(left.Data, right.Data) == 0)
                    .Select(right => Processor.BuildJoinedObject(left, right)));
                if (!left.EverReleased)
                {
                    joined.Add(Processor.BuildJoinedObject(left, null));
                }
            }
            return joined.ToArray();
        }

        /// <summary>
        /// Inner emits only matching pairs. Example: left keys 1 and 2 with right keys 2 and 2 give
        /// two rows, both for key 2; key 1 produces nothing.
        /// </summary>
        IEnumerable<IDataObject> Inner()
        {
            foreach (var left in Left)
            {
                foreach (var right in Right.Where(right => Processor.Comparer.Compare(left.Data, right.Data) == 0))
                {
                    yield return Processor.BuildJoinedObject(left, right);
                }
            }

        }

        IEnumerable<IDataObject> FullOuter()
        {
            foreach (var left in Left)
            {
                foreach (var right in Right.Where(right => Processor.Comparer.Compare(left.Data, right.Data) == 0))
                {
                    yield return Processor.BuildJoinedObject(left, right);
                }
                if (!left.EverReleased)
                {
                    yield return Processor.BuildJoinedObject(left, null);
                }
            }
            // Right rows still not released after all left rows have been processed each get a row
            // with a null left side.
            foreach (var right in Right.Where(right => !right.EverReleased))
            {
                yield return Processor.BuildJoinedObject(null, right);
            }
        }

        public IEnumerable<IDataObject> Release(RtTransactionContext tc)
        {
            switch (Processor.JoinType)
            {
                case RelationalJoinType.Inner:
                    return Inner();
                case RelationalJoinType.FullOuter:
                    return FullOuter();
                case RelationalJoinType.LeftOuter:
                    return LeftOuter();
                case RelationalJoinType.RightOuter:
                    return RightOuter();
                default:
                    // An unknown join type fails only when Release is called, not while rows are
                    // being added.
                    throw new TransferException(string.Format(Localizable.Messages.InvalidJoinTypeP0.Text, Processor.JoinType), Processor.Name);
            }
        }

        public void Process(IDataflowTask task)
        {
            if (task.MapGroupIndex == 0)
            {
                ProcessLeft(task.Mapped);
            }
            else
            {
                ProcessRight(task.Mapped);
            }
        }
    }

}
