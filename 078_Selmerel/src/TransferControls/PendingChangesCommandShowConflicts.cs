/*
 * Checkable toggle that switches the pending-changes control to its conflict view. Its checked
 * state is read back from that control rather than stored here, and that same flag disables the
 * check-in and undo commands.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Infragistics.Win;

namespace Selmerel.TransferControls
{
	internal class PendingChangesCommandShowConflicts : PendingChangesCommandBase
	{
		public PendingChangesCommandShowConflicts()
		{
			Descriptor = Localizable.Commands.PendingChangesCommandShowConflicts;
			IsCheckable = true;
			CheckGroupName = "Conflict";
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Conflict16);
		}
		
		public override bool Checked
		{
			get
			{
				// Reading the flag from the control keeps the check mark in line with the view.
				return PendingChangesControl.ShowingConflicts;
			}
		}
		
		protected override void Perform()
		{
			PendingChangesControl.ShowConflicts();
		}
	}
}
