/*
 * Resolves the selected version conflict by taking the server version, then refreshes the
 * pending-changes grid.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcTakeServerItem : PendingChangesVcConflictCommandBase
	{
		public ProjectVcTakeServerItem()
		{
			Descriptor = Localizable.Commands.ProjectVcTakeServerItem;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.TakeServerVersion16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Only version conflicts qualify. The base check already requires a selected
				// conflict.
				return base.PopupEnabled && CurrentConflict.ConflictType == ConflictType.Version;
			}
		}
		
		protected override void Perform()
		{
			// With no selection, the command ends without any change.
			var conflict = ConflictControl.CurrentlySelectedConflict;
			if (conflict == null)
			{
				return;
			}
			
			Controller.ResolveConflict(conflict, ConflictAction.TakeServerVersion);
			ConflictControl.RefreshGrid();
		}
	}
}
