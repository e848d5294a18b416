/*
 * Shows the history of the file selected in the source control explorer in the dockable
 * ShowHistory window. The HistoryControl is created and registered on first use, then reused on
 * later runs.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class SourceControlShowHistory : SourceControlCommandBase
	{
		public SourceControlShowHistory()
		{
			Descriptor = Localizable.Commands.SourceControlShowHistory;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.ViewHistory16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Only files that have a local path qualify.
				return base.PopupEnabled && CurrentItem.ItemType == ProjectItemType.File
					&& !string.IsNullOrEmpty(CurrentItem.ItemLocalPath);
			}
		}
		
		protected override void Perform()
		{
			// The cast assumes that whatever is registered under this key is a HistoryControl.
			// Null means nothing is registered yet.
			var historyCtrl = (HistoryControl)IdeManager.GetDockableWindowInnerControl("ShowHistory");
			if (historyCtrl == null)
			{
				historyCtrl = new HistoryControl();
				IdeManager.SetDockableWindowInnerControl("ShowHistory", historyCtrl);
			}
			// The path is set before RefreshAllItems so the reload uses it, and the window is
			// activated last.
			historyCtrl.CurrentPath = ExplorerControl.CurrentPath;
			historyCtrl.RefreshAllItems();
			IdeManager.ActivateDockableWindow("ShowHistory", false);
		}
		
	}
}
