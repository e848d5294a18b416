/*
 * Sets the localized lookup command as this button control base's toolbar button descriptor.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlLookUpControlsCommand;

public class AtlLookUpCommandControlBase : AtlToolbarButtonCommandControlBase
{
	public AtlLookUpCommandControlBase()
	{
		base.ToolbarButtonDescriptor = Localizable.Commands.AtlLookUp;
	}
}
