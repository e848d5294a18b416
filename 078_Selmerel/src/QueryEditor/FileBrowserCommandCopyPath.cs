/*
 * Copies the full path of the selected file or folder in the file browser tree through the cloud
 * file manager, and is visible only in cloud deployments.
 */
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class FileBrowserCommandCopyPath : DbBrowserCommandBase
    {
        public FileBrowserCommandCopyPath()
        {
            Descriptor = Localizable.Commands.FileBrowserCopyPath;
            var image = GetImage(Localizable.Images.Copy16_Image);

            MenuImage = ToolbarImage = image;
            ToolbarImage = image;
        }

        public override bool Visible => JaldaLinContext.IsCloudDeployment;

        public override bool Enabled => DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF fileBrowserTree &&
                                        (fileBrowserTree.SelectedItem is TreeNodeFileWPF ||
                                         fileBrowserTree.SelectedItem is TreeNodeFolderWPF);
        protected override void Perform()
        {
            // Uses direct casts instead of type checks, relying on Enabled having confirmed a file
            // browser tree with a file or folder selected; any other selected tree throws
            // InvalidCastException.
            var node = (TreeNodeFileBrowserWPF)((FileBrowserTreeWPF)DataSourceBrowserControl.SelectedControlTree).SelectedItem;
            CloudFileManager cloudFileManager = new CloudFileManager();
            cloudFileManager.CopyPath(node.FullPath);
        }
    }
}
