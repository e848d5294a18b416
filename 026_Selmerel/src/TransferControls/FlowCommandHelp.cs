/*
 * Shows help for the selected action's template. The popup offers it only when that template
 * supports help; otherwise Perform does nothing.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandHelp : FlowCommandBase
{
	public FlowCommandHelp()
	{
		Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandHelp;

		// The chained assignment gives the menu and the toolbar the same Help16 image.
		object image = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Help16);
		ToolbarImage = image;
	}

	public override bool PopupEnabled => SelectedAction?.ActionTemplate is ISupportsHelp;

	protected override void Perform()
	{
		(SelectedAction?.ActionTemplate as ISupportsHelp)?.ShowHelp();
	}
}
