/*
 * Checks in the changes listed in the pending-changes control.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
namespace Selmerel.TransferControls
{
	internal class PendingChangesCommandCheckin : PendingChangesCommandBase
	{
		public PendingChangesCommandCheckin()
		{
			Descriptor = Localizable.Commands.PendingChangesCommandCheckin;
			 MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Checkin16);
		}

		public override bool Enabled
		{
			get
			{
				// Check-in stays off while the control shows conflicts, on top of the base
				// provider check. The popup entry still follows only the base rule.
				return base.Enabled && !PendingChangesControl.ShowingConflicts;
			}
		}
		
		protected override void Perform()
		{
			PendingChangesControl.Checkin();
		}
	}
}
