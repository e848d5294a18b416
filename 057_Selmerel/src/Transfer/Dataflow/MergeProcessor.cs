/*
 * Runs the two-input merge at runtime. Each incoming task goes to the left or right arm according
 * to its map group index. The released join results from both sides are then emitted one record at
 * a time, each wrapped in the item's outbound meta.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class MergeProcessor : JoinMergeProcessorBase, INotifiesCompletion
    {
        public MergeProcessor(DataflowRuntimeContext context, DataflowItemDataJoinMergeBase merge)
            : base(context, merge)
        { }

        protected override void ProcessResultRelease(JoinForRelease jfr)
        {
            // All left records are released before any right ones, and each becomes a separate
            // completed output.
            foreach (var jo in jfr.Left)
                Release(jo);

            foreach (var jo in jfr.Right)
                Release(jo);
        }

        public override void Process(IDataflowTask task)
        {
            if (task.MapGroupIndex == 0)
                LeftArm.Process(task.Mapped.GetReferenced(0));
            else
                RightArm.Process(task.Mapped.GetReferenced(1));
        }

        private void Release(JoinObject jo)
        {
            var outObject = (RecordObject)jo.Data;

            // switch to single reference meta
            outObject.Meta = JoinMerge.OutboundMeta.Referenced[0];

            var cdo = new CDataObject(JoinMerge.OutboundMeta, default, default);
            // The record fills slot 0, matching the Output meta assigned above.
            cdo.SetReferenced(outObject, 0);

            RaiseTaskCompleted(cdo);
        }
    }
}
