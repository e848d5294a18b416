/*
 * Sets the localized join command as this button control base's toolbar button descriptor.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;

public class AtlJoinCommandControlBase : AtlToolbarButtonCommandControlBase
{
	public AtlJoinCommandControlBase()
	{
		base.ToolbarButtonDescriptor = Localizable.Commands.AtlJoin;
	}
}
