/*
 * Specializes the workflow diagram document for monitoring. Links are built as
 * WorkflowMonitorLinkData, node text changes raise no notification, and Clean resets the
 * monitoring state of each task node.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Layout;
using Northwoods.GoXam.Model;
using Northwoods.GoXam.Parts;
using Orientation = Northwoods.GoXam.Orientation;

namespace Selmerel.TransferControls
{
    internal class DiagramDocumentVisualWorkflowMonitor : DiagramDocumentModelWorkFlow, ICleanable
    {
        public DiagramDocumentVisualWorkflowMonitor(Diagram diagram)
            : base(diagram)
        {
        }

        public DiagramDocumentVisualWorkflowMonitor(IDiagramViewComponent diagramViewComponent)
            : base(diagramViewComponent)
        {
        }

        /// <summary>
        /// Casts every entry of Tasks to FlowMonitoringNodeData, so it requires that all task nodes
        /// of this document are of that type; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void Clean()
        {
            foreach (var taskNodeData in Tasks)
            {
                ((FlowMonitoringNodeData)taskNodeData).Clean();
            }
        }

        protected override BaseLinkData CreateLink(FlowDocumentItemLink item)
        {
            return new WorkflowMonitorLinkData(item);
        }

        protected override BaseNodeData RecreateNode(IFlowDocumentItem itemTask)
        {
            return base.RecreateNode(itemTask);
        }

        /// <summary>
        /// Empty on purpose for this document: a changed node text is not passed on to listeners.
        /// </summary>
        protected override void RaiseNodeTextChanged(IFlowNode node, string text) { }
    }
}
