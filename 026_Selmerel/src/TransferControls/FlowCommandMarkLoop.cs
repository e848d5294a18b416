/*
 * Action-role command for the Loop role, whose popup entry is always enabled.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandMarkLoop : FlowCommandActionRole
{
	public FlowCommandMarkLoop()
	{
		Descriptor = Localizable.Commands.FlowCommandMarkLoop;
	}
	
	public override bool PopupEnabled => true;

	public override FlowActionRole Role => FlowActionRole.Loop;
}
