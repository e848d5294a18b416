/*
 * Resolves the selected version conflict by keeping the local version, then refreshes the
 * pending-changes grid.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcKeepLocalItem : PendingChangesVcConflictCommandBase
	{
		public ProjectVcKeepLocalItem()
		{
			Descriptor = Localizable.Commands.ProjectVcKeepLocalItem;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.KeepLocalVersion16);
		}
		
		public override bool PopupEnabled
		{
			get
			{
				// Only version conflicts qualify. The base check already guarantees a selected
				// conflict, so ConflictType can be read safely here.
				return base.PopupEnabled && CurrentConflict.ConflictType == ConflictType.Version;
			}
		}
		
		protected override void Perform()
		{
			var conflict = ConflictControl.CurrentlySelectedConflict;
			// With no selected conflict, the command does nothing.
			if (conflict == null)
			{
				return;
			}
			
			Controller.ResolveConflict(conflict, ConflictAction.KeepLocalVersion);
			ConflictControl.RefreshGrid();
		}
	}
}
