/*
 * Stamps the item's outbound metadata onto a dataflow task's mapped record; the Process override
 * is empty, so BuildOutput carries all of the behavior.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class AiToolProcessorBase : AsyncSetProcessorBase
    {
        private readonly AiToolFlowItemDataInput _itemData;
        public AiToolProcessorBase(AiToolFlowItemDataInput itemData) : base(itemData.Name)
        {
            _itemData = itemData;
        }
        public override void Process(IDataflowTask task) 
        {
        }

        public RecordObject BuildOutput(IDataflowTask task)
        {
            // A task with no mapped record yields null rather than an empty record.
            if (task.Mapped != null)
            {
                var obj = task.Mapped;
                obj.Meta = _itemData.OutboundMeta;
                return obj;
            }
            return null;
        }
    }
}
