/*
 * Uploads local files chosen by the user through the cloud data source browser. The command is
 * visible only in cloud deployments and enabled when a file-browser node is selected.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class DataSourceBrowerCommandUpload : DbBrowserCommandBase
	{
		public DataSourceBrowerCommandUpload()
		{
			Name				      = "Upload";
			Category            = "File";
			Descriptor          = Localizable.Commands.FilePathBrowserControlUploadFiles;
			ToolbarImage = MenuImage = ToolbarImage = GetImage(Localizable.Images.UploadOnCloud);
		}
		public override bool Visible => JaldaLinContext.IsCloudDeployment;
		public override bool Enabled => DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF tree && tree.SelectedItem is TreeNodeFileBrowserWPF;

		protected override async void Perform()
		{
			// The picker is limited to FileType.Resource files opened for reading.
			var files = GetLocalFiles("Upload Files", new[] { FileType.Resource }, FileUsage.Read, string.Empty, true, null, "Select Files");

			// Null and empty arrays both mean nothing was chosen, so no upload call is made.
			if (files == null || files.Length == 0) 
				return;
			// Perform is async void, so its caller does not wait for the upload to finish.
			await DataSourceBrowserControl?.UploadCommand(files);
		}
	}
}
