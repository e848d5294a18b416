/*
 * Downloads the selected cloud folder or file to a local directory the user chooses. The command
 * is visible only in cloud deployments and enabled only when the active tree is a file browser
 * with a folder or file node selected.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class DataSourceBrowerCommandDownload : DbBrowserCommandBase
	{
		public DataSourceBrowerCommandDownload()
		{
			Descriptor   = Localizable.Commands.DataSourceBrowserCommandDownload;
			ToolbarImage = MenuImage = ToolbarImage = GetImage(Localizable.Images.DownloadFromCloud);
		}
		public override bool Visible => JaldaLinContext.IsCloudDeployment;
		public override bool Enabled => DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF tree && (tree.SelectedItem is TreeNodeFolderWPF || tree.SelectedItem is TreeNodeFileWPF);

		/// <summary>
		/// Perform is async void, so its caller does not wait for the download to finish.
		/// </summary>
		protected override async void Perform()
		{
			// A null directory stops the command before any download starts.
			string targetDirectory = GetLocalDirectory("Download");
			if (targetDirectory == null) 
				return;
			await DataSourceBrowserControl?.DownloadCommand(targetDirectory);
		
		}
	}
}
