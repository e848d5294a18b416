/*
 * Variant of FlowTreeMapProcessor whose MapPredecessors runs every preceding single processor,
 * with no anchor or predecessor filtering, and resets task.Processed to the current record before
 * each one.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class WorkflowTreeMapProcessor : FlowTreeMapProcessor
    {
        public WorkflowTreeMapProcessor(FlowTreeMapper mapper, DataflowChainItemBase item) : base(mapper, item)
        {
        }

        protected override void MapPredecessors(TreeMapObject tmo, IDataflowTask task)
        {
            if (ChainItem == null)
                return;

            var processed = task.Processed;

            foreach (var item in ChainItem.PrecedingSingleProcessors)
            {
                task.Processed = processed;
                item.Process((IFlowPipelineTask)task);
            }
        }
    }
}
