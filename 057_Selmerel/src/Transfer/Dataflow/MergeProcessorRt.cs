/*
 * Merges two inputs in scoped mode. Each incoming row, from either map group, is wrapped in a
 * cached outbound object and collected in the scope's item list. On release, the list is sorted
 * with the merge's first key comparer and then returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    class MergeProcessorRt : AsyncSetProcessorBase, IScopedProcessor
    {
        readonly KeyComparer Comparer;
        readonly DataflowItemDataMerge Merge;

        public MergeProcessorRt(DataflowRuntimeContext context, DataflowItemDataMerge merge) : base(merge.Name)
        {
            this.Context = context;
            Merge = merge;
            // Only the first comparer from the merge item is used, for sorting.
            Comparer = merge.GetComparers()[0];
        }

        public override void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc)
        {
            var c = (ScopedProcessorContext)rtc;
            // Group 0 supplies its record at referenced slot 0, and any other group at slot 1.
            // Both get the same outbound record meta before they are wrapped.
            var mergeObj = task.MapGroupIndex == 0
                ? task.Mapped.GetReferenced(0)
                : task.Mapped.GetReferenced(1);
            mergeObj.Meta = Merge.OutboundMeta.GetReferencedAt(0);
            var obj = Context.GetFromCacheOrCreate(Merge.OutboundMeta);
            obj.SetReferenced(mergeObj, 0);
            c.Items.Add(obj);
        }

        public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
        {
            ((ScopedProcessorContext)rtc).Items.Sort(Comparer);
            return rtc.Release(tc).Cast<IEditableObject>();
        }

        public override void Process(IDataflowTask task)
        {
            throw new NotImplementedException();
        }
    }
}
