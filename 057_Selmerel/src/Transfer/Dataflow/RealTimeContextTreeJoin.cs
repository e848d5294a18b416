/*
 * Collects left and right records for a tree join within one scope. On release, the processor
 * attaches matching right records to each left record. Right records go into a ChildList whose
 * lookup compares every item with the processor's right-key comparer.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	class RealTimeContextTreeJoin : IScopedProcessContext
    {
        readonly TreeJoinProcessorRt Processor;
        readonly List<RecordObject> Left = new List<RecordObject>();
        readonly ChildList Right;

        public RealTimeContextTreeJoin(TreeJoinProcessorRt processor)
        {
            Processor = processor;
            Right = new ChildList(processor.BuildRightComparer());
        }

        /// <summary>
        /// Incoming rows must be RecordObject, or the cast throws.
        /// </summary>
        public void Process(IDataObject mapped, int mapGroup = 0, IRtDataflowTask task = null)
        {
            if (mapGroup == 0)
            {
                Left.Add((RecordObject)mapped);
            }
            else
            {
                Right.Add((RecordObject)mapped);
            }
        }

        public IEnumerable<IDataObject> Release(RtTransactionContext tc)
        {
        	var joined = new List<IDataObject>();
            foreach (var left in Left)
            {
                Processor.BuildJoin(left, Right);
                // The left record itself is returned after BuildJoin has worked on it, and left
                // rows come out in arrival order.
                joined.Add(left);
            }
            return joined.ToArray();
        }
    }


    class ChildList : List<RecordObject>, ISearchableIndexedList
    {
        readonly KeyComparer Comparer;

        public ChildList(KeyComparer comparer)
        {
            Comparer = comparer;
        }

        public IEnumerable<RecordObject> FindMultipleRecords(object[] matchingKey)
        {
            // Linear search: every item is compared with the key, and a key that matches nothing
            // yields an empty sequence.
            return this.Where(obj => Comparer.Compare(obj, matchingKey) == 0);
        }
    }
}
