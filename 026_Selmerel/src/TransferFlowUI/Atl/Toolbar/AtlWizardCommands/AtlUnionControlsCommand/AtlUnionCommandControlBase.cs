/*
 * Sets the localized union command as this button control base's toolbar button descriptor.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;

public class AtlUnionCommandControlBase : AtlToolbarButtonCommandControlBase
{
	public AtlUnionCommandControlBase()
	{
		base.ToolbarButtonDescriptor = Localizable.Commands.AtlUnion;
	}
}
