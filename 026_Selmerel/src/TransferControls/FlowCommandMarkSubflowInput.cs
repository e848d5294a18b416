/*
 * Checkable command in the FlowActionRole check group that switches the selected action between
 * the SubflowInput and Input source roles. It applies only to documents that allow subflow input
 * changes. The popup also needs the base check, the diagram model's permission, exactly one
 * selected object that has an item, and item data that is not a REST OpenAPI step.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandMarkSubflowInput : FlowCommandBase, ICommandDocumentSpecific
{
    public FlowCommandMarkSubflowInput()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandMarkSubflowInput;
        ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.SubflowInput16);
        CheckGroupName = "FlowActionRole";
        IsCheckable = true;
    }

    /// <summary>
    /// The check mark follows the item's IsOutsideInput flag, not the role value itself.
    /// </summary>
    public override bool Checked =>
		SelectedFlowNode != null && SelectedFlowNode.Item.IsOutsideInput;

    public override bool PopupEnabled
    {
        get
        {
            if (!base.PopupEnabled)
            {
                return false;
            }

            var model = (DiagramDocumentFlowModel)DiagramView.DiagramDocument;
            if (!model.IsSubflowInputChangeAllowed)
            {
                return false;
            }

            if (DiagramView.Selection.Count != 1)
            {
                return false;
            }

            if (SelectedFlowNode.Item == null)
            {
                return false;
            }

            return ExemptedByMarkAsSubflow();
        }
    }

    public bool IsApplicable(FlowDocument document) => document.IsSubflowInputChangeAllowed;

    /// <summary>
    /// Returns false only for REST OpenAPI item data, which keeps the command out of the popup.
    /// </summary>
    private bool ExemptedByMarkAsSubflow()
    {
	    return !(SelectedFlowNode.Item.ItemData is DataflowItemDataRestOpenApi);
    }

	protected override void Perform()
    {
        MarkAction();
    }

    private void MarkAction()
    {
		// SubflowInput goes back to Input; any other role, for example Transformation, becomes
		// SubflowInput.
		FlowActionRole newActionRole = SelectedAction.SourceActionRole == FlowActionRole.SubflowInput ? FlowActionRole.Input : FlowActionRole.SubflowInput;

        SetSourceActionRole(newActionRole);
    }
}
