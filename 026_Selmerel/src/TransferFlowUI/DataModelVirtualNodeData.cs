/*
 * Node data for a virtual data-model document. Only the constructor that takes a
 * DataModelDocumentVirtual sets VirtualDocument, and it passes false for workflowMaps; the other
 * two constructors leave VirtualDocument null.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelVirtualNodeData : BaseNodeData
    {

        public DataModelVirtualNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(taskTemplate, name, view, workflowMaps)
        {
        }

        public DataModelVirtualNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false) : base(action, view, workflowMaps)
        {
        }

        /// <summary>
        /// Get-only, so it can be assigned only in a constructor.
        /// </summary>
        public DataModelDocumentVirtual VirtualDocument { get; }
        public DataModelVirtualNodeData(DataModelDocumentVirtual document, IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view) : base(taskTemplate, name, view, false)
        {
            VirtualDocument = document;
        }
    }
}
