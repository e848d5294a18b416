/*
 * Opens the flow editor for the selected shared action. The popup offers it for any shared action,
 * but Perform acts only when exactly one diagram object is selected and its top-level object is a
 * flow node; otherwise it does nothing.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandChangeSharedAction : FlowCommandBase
{
	public FlowCommandChangeSharedAction()
	{
		Descriptor = Localizable.Commands.FlowCommandChangeSharedAction;
		ToolbarImage = IconManager.MissingIconImage;
	}
	
	public override bool PopupEnabled => SelectedAction is { IsSharedItem: true };

	protected override void Perform()
	{
		try
		{
			IDiagramSelection selection = DiagramView.Selection;
			if (selection.Count == 1 && selection.First.TopLevelObject is IFlowNode)
			{
				FlowView.ShowEditor((IFlowNode)selection.First.TopLevelObject, false);
			}
		}
		catch (Exception e)
		{
			InfoBoxInvoker.ShowError(Form, e);
		}
	}
}
