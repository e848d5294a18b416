/*
 * Resolves a writable-file conflict by overwriting the local writable file. The other resolution
 * commands in this folder accept only version conflicts, so this is the only one that handles this
 * type.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcOverwriteLocalItem : PendingChangesVcConflictCommandBase
	{
		public ProjectVcOverwriteLocalItem()
		{
			Descriptor = Localizable.Commands.ProjectVcOverwriteLocalItem;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.OverwriteLocalItem16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Only writable-file conflicts qualify. The base check has already ruled out a
				// missing conflict.
				return base.PopupEnabled && CurrentConflict.ConflictType == ConflictType.WritableFile;
			}
		}
		
		protected override void Perform()
		{
			// With nothing selected, there is nothing to resolve.
			var conflict = ConflictControl.CurrentlySelectedConflict;
			if (conflict == null)
			{
				return;
			}
			
			Controller.ResolveConflict(conflict, ConflictAction.OverwriteWritableFile);
		}
	}
}
