/*
 * Shows pending changes for the source control explorer's current path in the dockable
 * PendingChanges window. This is the same window the project explorer command fills, and its
 * control is created and registered on first use.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class SourceControlShowPendingChanges : SourceControlCommandBase
	{
		public SourceControlShowPendingChanges()
		{
			Descriptor = Localizable.Commands.SourceControlShowPendingChanges;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.ViewPendingChanges16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Items without a local path are excluded.
				return base.PopupEnabled && !string.IsNullOrEmpty(CurrentItem.ItemLocalPath);
			}
		}

		protected override void Perform()
		{
			var pendingCtrl = (PendingChangesControl)IdeManager.GetDockableWindowInnerControl("PendingChanges");
			if (pendingCtrl == null)
			{
				pendingCtrl = new PendingChangesControl();
				IdeManager.SetDockableWindowInnerControl("PendingChanges", pendingCtrl);
			}
			// The path is set before the refresh so the reload uses it.
			pendingCtrl.CurrentPath = ExplorerControl.CurrentPath;
			pendingCtrl.RefreshAllItems();
			IdeManager.ActivateDockableWindow("PendingChanges", false);
		}
	}
}
