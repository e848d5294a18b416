/*
 * Inlines the selected Subflow action. The document builds an inline transaction from the action's
 * name and then applies it. The popup offers the command only in dataflow documents whose selected
 * action has the template name "Subflow"; errors appear in an error box.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandInlineSubflow : FlowCommandBase
{
	public FlowCommandInlineSubflow()
	{
		Descriptor = Localizable.Commands.FlowCommandInlineSubflow;
	}

	public override bool PopupEnabled => Document is DataflowDocument && SelectedAction is { ActionTemplateName: "Subflow" };

	protected override void Perform()
	{
		try
		{
			if (Document is not DataflowDocument document)
			{
				return;
			}

			FlowDocumentTransaction transaction = document.InlineSubflow(SelectedAction.Name);
			document.ApplyChanges(transaction);
		}
		catch (Exception e)
		{
			InfoBoxInvoker.ShowError(Form, e);
		}
	}
}
