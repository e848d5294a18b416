/*
 * Base for the conflict-resolution commands. The context control is a data grid whose parent is
 * taken as the pending-changes control, and that control's selected conflict is what subclasses
 * resolve.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal abstract class PendingChangesVcConflictCommandBase : ProjectVcCommandBase
	{
		protected PendingChangesControl ConflictControl
		{
			get
			{
				return (ContextControl as SelmerelDataGridView).Parent as PendingChangesControl;
			}
		}

		protected VcConflict CurrentConflict
		{
			get
			{
				// With no pending-changes parent there is no conflict, and the popup check then
				// hides the entry.
				if (ConflictControl == null)
				{
					return null;
				}
				
				return ConflictControl.CurrentlySelectedConflict;
			}
		}
		
		public override bool PopupEnabled
		{
			get
			{
				// Subclasses read CurrentConflict.ConflictType right after this check, so they
				// rely on it to rule out a null conflict first.
				return base.PopupEnabled && ConflictControl != null && CurrentConflict != null;
			}
		}
		
		
	}
}
