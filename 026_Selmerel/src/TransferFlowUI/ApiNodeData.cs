/*
 * Node data for API items. Both constructors pass their arguments straight to DataflowNodeData and
 * add no behaviour of their own.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class ApiNodeData : DataflowNodeData
    {
        public ApiNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false)
            : base(taskTemplate, name, view, workflowMaps)
        {
        }

        public ApiNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false)
        : base(action, view, workflowMaps)
        {
        }

    }


}
