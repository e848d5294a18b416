/*
 * Action-role command that gives the selected action the Detached role.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class FlowCommandMarkDetached : FlowCommandActionRole
{
	public FlowCommandMarkDetached()
	{
		Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandMarkDetached;
	}

	public override FlowActionRole Role => FlowActionRole.Detached;
}
