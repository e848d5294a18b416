/*
 * Opens the file selected in the cloud file browser: project files are loaded as a project, and
 * any other file goes to the data viewer. IsAsync is set and the work lives in PerformAsync, which
 * first checks the selection, a non-blank path and that the file exists.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.QueryEditor
{
	public class DataSourceBrowerCommandOpen : DbBrowserCommandBase
	{
		public DataSourceBrowerCommandOpen()
		{
			Descriptor          = Localizable.Commands.ObjectCommandOpen;
			ToolbarImage = MenuImage = ToolbarImage = GetImage(Localizable.Images.Open16_Image);
			IsAsync = true;
		}
		public override bool Visible => JaldaLinContext.IsCloudDeployment;
		public override bool Enabled => DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF tree && tree.SelectedItem is TreeNodeFileWPF;
		protected override async Task PerformAsync()
		{
			if (DataSourceBrowserControl.SelectedControlTree is not FileBrowserTreeWPF tree || tree.SelectedItem is not TreeNodeFileWPF selectedNode 
				|| string.IsNullOrWhiteSpace(selectedNode.FullPath) || !await Core.FilePath.FileExistsAsync(selectedNode.FullPath)) 
				return;

			var filePath = selectedNode.FullPath;
			// The project branch returns right after opening, so a project file never also reaches
			// the data viewer.
			if (filePath.GetFileType() == Core.FileType.ProjectFile)
			{
				await ProjectController.Instance.OpenProjectAsync(filePath, JaldaLinContext.Client.ResourceCatalogContext);
				return;
			}

			// Any non-project file type, whatever its kind, is handed to the data viewer by its
			// full path.
			JaldaLinContext.Client.DataViewer.OpenFile(selectedNode.FullPath);
		}
	}
}
