/*
 * Starts a rename of the single selected diagram node, then clears the selection. It is disabled
 * only for node controls whose data is AiStartEndNodeData.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    internal class FlowCommandRenameNode : FlowCommandBase
    {
        public FlowCommandRenameNode()
        {
            Name = "FlowCommandRenameNode";
            Descriptor = Localizable.Commands.FlowCommandRenameNode;
        }

        public override bool Enabled
        {
            get
            {
                var nodecontrol = SelectedFlowNode as BaseNodeControl;
                return !(nodecontrol != null && nodecontrol.Data is AiStartEndNodeData);
            }
        }

        protected override void Perform()
        {
            IDiagramSelection diagramSelection = DiagramView.Selection;

            // With zero or several objects selected nothing is renamed, but the selection is still
            // cleared.
            if (diagramSelection.Count == 1)
                (diagramSelection.First.TopLevelObject as IFlowNode)?.Rename(DiagramView.GetComponentView());

            diagramSelection.Clear();
        }
    }
}
