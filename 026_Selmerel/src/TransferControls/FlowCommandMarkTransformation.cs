/*
 * Action-role command that gives the selected action the Transformation role.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandMarkTransformation : FlowCommandActionRole
{
	public FlowCommandMarkTransformation()
	{
		Descriptor = Localizable.Commands.FlowCommandMarkTransformation;
	}

	public override FlowActionRole Role => FlowActionRole.Transformation;
}
