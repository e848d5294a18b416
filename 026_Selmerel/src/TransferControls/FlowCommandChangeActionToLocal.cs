/*
 * Turns the selected shared action into a local one by name; it is enabled and offered only for
 * shared actions that are not catalog shared actions, and errors appear in an error box on the
 * form.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandChangeActionToLocal : FlowCommandBase
{
	public FlowCommandChangeActionToLocal()
	{
		Descriptor = Localizable.Commands.FlowCommandChangeActionToLocal;
	}
	
	public override bool PopupEnabled => 
		SelectedAction is { IsSharedItem: true }
		&& !IsCatalogSharedAction();

	public override bool Enabled =>
		SelectedAction is { IsSharedItem: true }
		&& !IsCatalogSharedAction();

	protected override void Perform()
	{
		try
		{
			Document.SetActionToLocal(SelectedAction.Name);
		}
		catch (Exception e)
		{
			InfoBoxInvoker.ShowError(Form, e);
		}
	}
}
