/*
 * DataflowNode is a BaseFlowNode whose template-based constructor hides both incoming and outgoing
 * ports, while the other constructors leave the base defaults.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class DataflowNode : BaseFlowNode
    {
        public DataflowNode()
        { }

        public DataflowNode(IFlowActionTemplate taskTemplate, string name) : base(taskTemplate, name)
        {
            ShowIncomingPorts = ShowOutgoingPorts = false;
        }

        public DataflowNode(FlowDocumentItemAction action) : base(action)
        {
        }
    }
}
