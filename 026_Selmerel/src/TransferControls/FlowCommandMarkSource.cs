/*
 * Action-role command that gives the selected action the Input role.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandMarkSource : FlowCommandActionRole
{
	public FlowCommandMarkSource()
	{
		Descriptor = Localizable.Commands.FlowCommandMarkSource;
	}

	public override FlowActionRole Role => FlowActionRole.Input;
}
