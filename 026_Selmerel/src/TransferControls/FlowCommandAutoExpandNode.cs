/*
 * Resizes the single selected flow node to fit its content, except for nodes whose item data is an
 * annotation.
 */
using System.Collections.Generic;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandAutoExpandNode : FlowCommandBase
{
    public FlowCommandAutoExpandNode()
    {
        Descriptor = Commands.FlowCommandAutoExpandNode;
        ToolbarImage = IconManager.GetImage(Images.Autosize16);
    }

    public override bool PopupEnabled
    {
        get
        {
            return base.PopupEnabled &&
                /* Do not enable for Annotation actions */
                SelectedFlowNode != null &&
                SelectedFlowNode.Item.ItemData is not IFlowItemDataAnnotation;
        }
    }

    protected override void Perform()
    {
        // After sizing, a BaseNodeControl's model document raises a bounds-changed event for the
        // node, tagged with the command name, so listeners receive the new size.
        SelectedFlowNode.SizeToFit();

        if (SelectedFlowNode is BaseNodeControl sourceControl)
        {
            var sourceDocument = (DiagramDocumentFlowModel)sourceControl.Document;
            sourceDocument.RaiseBoundsChanged(new List<IFlowNode>() { BaseNodeControl.CreateDiagramNode(sourceControl.Node) }, Name);
        }
    }
}
