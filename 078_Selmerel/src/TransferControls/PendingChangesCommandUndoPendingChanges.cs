/*
 * Undoes the changes listed in the pending-changes control.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
namespace Selmerel.TransferControls
{
	internal class PendingChangesCommandUndoPendingChanges : PendingChangesCommandBase
	{
		public PendingChangesCommandUndoPendingChanges()
		{
			Descriptor = Localizable.Commands.PendingChangesCommandUndoPendingChanges;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Undo16_Image);
		}

		public override bool Enabled
		{
			get
			{
				// Disabled while the control shows conflicts, the same rule as check-in. The popup
				// entry still follows only the base provider check.
				return base.Enabled && !PendingChangesControl.ShowingConflicts;
			}
		}

		protected override void Perform()
		{
			PendingChangesControl.UndoPendingChanges();
		}
	}
}
