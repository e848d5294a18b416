/*
 * Uploads one or more local folders chosen by the user through the cloud data source browser, then
 * refreshes the browser once. Visibility and enabling match the file-upload command.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class DataSourceBrowerCommandUploadFolder : DbBrowserCommandBase
	{
		public DataSourceBrowerCommandUploadFolder()
		{
			Name								= "Upload";
			Category            = "File";
			Descriptor          = Localizable.Commands.FilePathBrowserControlUploadFolder;
			ToolbarImage = MenuImage = ToolbarImage = GetImage(Localizable.Images.UploadFolderOnCloud);
		}
		public override bool Visible => Core.JaldaLinContext.IsCloudDeployment;
		public override bool Enabled => DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF tree && tree.SelectedItem is TreeNodeFileBrowserWPF;

		protected override async void Perform()
		{
			var paths = GetLocalDirectories("Upload Folder");
			if (paths == null || paths.Length < 1)
				return;
			// Folders upload one after another, each awaited before the next; with two folders
			// that is two upload calls followed by a single refresh.
			foreach (var path in paths)
				await DataSourceBrowserControl?.UploadFolderCommand(path);

			await DataSourceBrowserControl?.RefreshDataSource();
		}
	}
}
