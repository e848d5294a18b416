/*
 * Resolves the selected version conflict in the pending-changes grid by automatic merge, then
 * refreshes the grid so it shows the new state.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcAutoMergeChanges : PendingChangesVcConflictCommandBase
	{
		public ProjectVcAutoMergeChanges()
		{
			Descriptor = Localizable.Commands.ProjectVcAutoMergeChanges;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.AutoMerge16);
		}

		public override bool PopupEnabled
		{
			get {
				
				// The base check runs first, so CurrentConflict is non-null here. Only version
				// conflicts are candidates, and the version-control controller then decides
				// whether this one can be auto-merged.
				if (!base.PopupEnabled || CurrentConflict.ConflictType != ConflictType.Version) 
				{
					return false;
				}
				
				return VcController.CanAutoMerge(CurrentConflict);
			}
		}
		
		protected override void Perform()
		{
			// With nothing selected, the command ends without resolving anything.
			var conflict = ConflictControl.CurrentlySelectedConflict;
			if (conflict == null)
			{
				return;
			}

			Controller.ResolveConflict(conflict, ConflictAction.AutoMerge);
			ConflictControl.RefreshGrid();
		}
	}
}
