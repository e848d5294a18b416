/*
 * A checkable command that toggles the sorted flag on the selected flow node; Checked shows the
 * current flag. The popup hides it for annotation items.
 */
using System.Windows.Controls;

using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandSort : FlowCommandBase
    {
        public FlowCommandSort()
        {
            Descriptor = Localizable.Commands.FlowCommandSort;
            ToolbarImage = IconManager.GetImage(Localizable.Images.sort16);
            IsCheckable = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                return base.PopupEnabled && SelectedFlowNode != null && !(SelectedFlowNode.Item.ItemData is IFlowItemDataAnnotation);
            }
        }

        public override bool Checked
        {
            get { return SelectedFlowNode != null && SelectedFlowNode.IsSorted; }
        }

        protected override void Perform()
        {
            SelectedFlowNode.IsSorted = !SelectedFlowNode.IsSorted;

            // Only BaseNodeControl nodes raise bounds-changed on the flow model, with a diagram
            // node built from their Node and this command's Name; other nodes just flip the flag.
            if (SelectedFlowNode is BaseNodeControl baseNode)
            {
                ((DiagramDocumentFlowModel)baseNode.Document).RaiseBoundsChanged(new System.Collections.Generic.List<IFlowNode>{BaseNodeControl.CreateDiagramNode(baseNode.Node)}, Name);
            }
        }
    }
}
