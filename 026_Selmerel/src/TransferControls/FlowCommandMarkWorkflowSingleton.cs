/*
 * Workflow-document variant of the singleton command, offered only when the model does not allow
 * singleton mode switching and a single object with an item is selected.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

public class FlowCommandMarkWorkflowSingleton : FlowCommandMarkSingleton
{
	public override bool PopupEnabled =>
			!((DiagramDocumentFlowModel)DiagramView.DiagramDocument).AllowSingletonModeSwitching 
			&& DiagramView.Selection.Count == 1
			&& SelectedFlowNode.Item != null;

    public override bool IsApplicable(FlowDocument document) => document is WorkflowDocumentBase;

	protected override void Perform()
	{
		// A Singleton action becomes Loop; any other role becomes Singleton.
		FlowActionRole role = SelectedAction.SourceActionRole == FlowActionRole.Singleton ? FlowActionRole.Loop : FlowActionRole.Singleton;

		SetSourceActionRole(role);
	}
}
