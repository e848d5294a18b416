/*
 * Resolves the selected version conflict with a manual merge, then refreshes the pending-changes
 * grid.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcMergeChanges : PendingChangesVcConflictCommandBase
	{
		public ProjectVcMergeChanges()
		{
			Descriptor = Localizable.Commands.ProjectVcMergeChanges;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.MergeTool16);
		}

		public override bool PopupEnabled
		{
			get {
				
				// Unlike auto-merge, no controller check follows, so every version conflict
				// qualifies. The base check runs first, so CurrentConflict is non-null before its
				// type is read.
				if (!base.PopupEnabled || CurrentConflict.ConflictType != ConflictType.Version) 
				{
					return false;
				}
				
				return true;
			}
		}
		
		protected override void Perform()
		{
			// With no selection, the command returns without resolving anything.
			var conflict = ConflictControl.CurrentlySelectedConflict;
			if (conflict == null)
			{
				return;
			}
			
			Controller.ResolveConflict(conflict, ConflictAction.Merge);
			ConflictControl.RefreshGrid();
		}
	}
}
