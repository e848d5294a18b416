/*
 * Menu container for commands shown when a flow action node is right-clicked. Perform does
 * nothing, so PopupEnabled alone decides whether the container appears.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandGeneralContainer : FlowCommandBase
{
	public FlowCommandGeneralContainer(LocalizableCommand descriptor)
	{
		Descriptor = descriptor;
	}

    public override bool PopupEnabled
    {
        get
        {
            // A selected text node shows the container only when the base check passes and the
            // node's right port is visible.
            if (DiagramView.Selection.Primary is IDiagramTextNode)
            {
	            if (base.PopupEnabled)
	            {
		            var primary = DiagramView.Selection.Primary as IDiagramTextNode;
		            if (primary?.RightPort is Port port)
		            {
			            return port.IsVisible;
		            }
	            }

	            return false;
            }
			
			// When the node's task template supplies context commands, a selected incoming link
			// hides the container.
			if ((SelectedFlowNode?.TaskTemplate as Transfer.IProvidesContextCommand)?.ContextCommandTypes.Count > 0)
			{
				var selectedLink = DiagramView.Selection.Primary as IFlowTreeNode;

				if (selectedLink?.PortDirection == PortDirection.Incoming)
				{
					return false;
				}
			}
            // A node count cannot be negative, so this is true exactly when the base check passes
            // and a flow node is selected; with no node the lifted comparison gives false.
            return base.PopupEnabled && SelectedFlowNode?.Nodes.Count >= 0;
        }
    }

    protected override void Perform()
	{
        //This command only serves as a container for other commands
        //that are inside flow action nodes when they are right clicked
    }
}
