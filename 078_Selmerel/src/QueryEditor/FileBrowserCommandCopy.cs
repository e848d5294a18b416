/*
 * Copies the selected file or folder of the file browser tree through the cloud file manager,
 * enabled only when the selection is a file or folder node.
 */
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
    public class FileBrowserCommandCopy : DbBrowserCommandBase
    {
        public FileBrowserCommandCopy()
        {
            Descriptor = Localizable.Commands.FileBrowserCopy;
            var image = GetImage(Localizable.Images.Copy16);

            MenuImage = ToolbarImage = image;
            ToolbarImage = image;
        }

        public override bool Enabled =>
           DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF fileBrowserTree &&
           (fileBrowserTree.SelectedItem is TreeNodeFolderWPF || fileBrowserTree.SelectedItem is TreeNodeFileWPF);

        protected override void Perform()
        {
            // Does nothing unless the selection is a file browser node; whether that node is a
            // folder is passed to Copy as the second argument.
            if (DataSourceBrowserControl.SelectedControlTree is not FileBrowserTreeWPF fileBrowserTree ||
                fileBrowserTree.SelectedItem is not TreeNodeFileBrowserWPF node)
                return;

            var cloudFileManager = new CloudFileManager();
            cloudFileManager.Copy(node.FullPath, fileBrowserTree.SelectedItem is TreeNodeFolderWPF);
        }
    }
}
