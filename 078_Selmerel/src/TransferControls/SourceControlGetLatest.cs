/*
 * Gets the latest version of the item selected in the source control explorer. When the server
 * path has no local mapping, the user picks a folder, the mapping is made and the local path is
 * looked up again; cancelling the picker ends the command. Version-control errors go to an error
 * box.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	internal class SourceControlGetLatest : SourceControlCommandBase
    {
		public SourceControlGetLatest()
		{
			Descriptor = Localizable.Commands.SourceControlGetLatest;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.GetLatest16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Entries whose action is None, or carries the Ignored flag, are hidden.
				return base.PopupEnabled && CurrentItem.VcAction != VcActionType.None
					&& !CurrentItem.VcAction.HasFlag(VcActionType.Ignored);
			}
		}

		protected override void Perform()
		{
			try
			{
				var localPath = Provider.GetLocalPath(ExplorerControl.CurrentItem.ItemServerPath);
				if (string.IsNullOrEmpty(localPath))
				{
					FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
					folderBrowser.Description = Localizable.Strings.PleaseSelectALocationMappingForThisItemInSourceControl;

					if (folderBrowser.ShowDialog() == DialogResult.OK)
					{
						Provider.MapPath(ExplorerControl.CurrentItem.ItemServerPath, folderBrowser.SelectedPath);
						localPath = Provider.GetLocalPath(ExplorerControl.CurrentItem.ItemServerPath);
					}
					else
					{
						return;
					}
				}

				// The request uses the local path, not the server path.
				Provider.GetLatest(new string[] { localPath }, true);
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
