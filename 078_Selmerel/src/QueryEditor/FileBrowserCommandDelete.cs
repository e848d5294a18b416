/*
 * Deletes the selected file or folder of the file browser tree; it is visible only in cloud
 * deployments and enabled only for file or folder nodes. The node's path and folder flag are
 * packed into an FSItem for the cloud file manager, and the browser is refreshed afterwards.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
    public class FileBrowserCommandDelete : DbBrowserCommandBase
    {
        public FileBrowserCommandDelete()
        {
            Descriptor = Localizable.Commands.FileBrowserDelete;
            var image = GetImage(Localizable.Images.Delete);

            MenuImage = ToolbarImage = image;
            ToolbarImage = image;
        }

        public override bool Visible => JaldaLinContext.IsCloudDeployment;

        public override bool Enabled => DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF fileBrowserTree &&
                                        (fileBrowserTree.SelectedItem is TreeNodeFolderWPF || fileBrowserTree.SelectedItem is TreeNodeFileWPF);

        protected override async void Perform()
        {
            if (DataSourceBrowserControl.SelectedControlTree is not FileBrowserTreeWPF fileBrowserTree ||
                fileBrowserTree.SelectedItem is not TreeNodeFileBrowserWPF node)
                return;

            FSItem fsItem = new FSItem
            {
                FullName = node.FullPath,
                IsDirectory = node is TreeNodeFolderWPF
            };

            // Errors from the delete are routed to a toast notification through the error delegate
            // rather than to an error box.
            CloudFileManager cloudFileManager = new CloudFileManager(errorDelegate: ToastNotification.ShowError);
            await cloudFileManager.Delete(fsItem);
            // The refresh waits for the delete call to complete, so the tree is reloaded only
            // after it.
            await DataSourceBrowserControl.RefreshDataSource();
        }
    }
}
