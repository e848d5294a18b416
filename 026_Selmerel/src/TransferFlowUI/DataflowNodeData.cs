/*
 * Supplies node data for dataflow diagrams. Both constructors pass their arguments straight to
 * BaseNodeData and add no settings of their own, unlike the data model node data, which hides its
 * header and ports.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class DataflowNodeData : BaseNodeData
    {
        public DataflowNodeData(IFlowActionTemplate taskTemplate, string name,
            Selmerel.TransferControls.DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(taskTemplate, name,
            view, workflowMaps)
        {
        }

        public DataflowNodeData(FlowDocumentItemAction action, Selmerel.TransferControls.DiagramViewFlowBaseWpf view,
            bool workflowMaps = false) : base(action, view, workflowMaps)
        {
        }
    }
}
