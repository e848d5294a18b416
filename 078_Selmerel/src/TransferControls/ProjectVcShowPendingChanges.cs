/*
 * Shows the pending changes under the selected project explorer item in the dockable
 * PendingChanges window. The window's inner control is created and registered on first use, then
 * reused on later runs.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcShowPendingChanges : ProjectVcCommandBase
	{
		public ProjectVcShowPendingChanges()
		{
			Descriptor = Localizable.Commands.ProjectVcShowPendingChanges;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.ViewPendingChanges16);
		}
		
		protected override void Perform()
		{
			// A null result means no control is registered under this key yet.
			var pendingCtrl = (PendingChangesControl)IdeManager.GetDockableWindowInnerControl("PendingChanges");
			if (pendingCtrl == null)
			{
				pendingCtrl = new PendingChangesControl();
				IdeManager.SetDockableWindowInnerControl("PendingChanges", pendingCtrl);
			}
			// The path is set before RefreshAllItems so the reload uses it, and the window is
			// activated last.
			pendingCtrl.CurrentPath = ProjectController.Instance.Project.GetPath(CurrentItem);
			pendingCtrl.RefreshAllItems();
			IdeManager.ActivateDockableWindow("PendingChanges", false);
		}
	}
}
