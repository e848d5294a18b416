/*
 * Pastes the cloud clipboard item into the folder selected in the file browser tree, and is
 * visible only in cloud deployments.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
    public class FileBrowserCommandPaste : DbBrowserCommandBase
    {
        public FileBrowserCommandPaste()
        {
            Descriptor = Localizable.Commands.FileBrowserPaste;
            var image = GetImage(Localizable.Images.Paste16);

            MenuImage = ToolbarImage = image;
            ToolbarImage = image;
        }

        public override bool Visible => JaldaLinContext.IsCloudDeployment;

        /// <summary>
        /// Requires a folder node as the target; a selected file disables the command.
        /// </summary>
        public override bool Enabled =>
            DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF fileBrowserTree &&
            fileBrowserTree.SelectedItem is TreeNodeFolderWPF &&
            CanPaste();

        private bool CanPaste()
        {
            // The clipboard entry under "CloudCopy" must be an FSItem with a non-blank full name;
            // a missing entry, another type or a blank name all disable pasting.
            var fsItem = JaldaLinContext.Client.ClipboardManager.GetData("CloudCopy") as FSItem;
            if (fsItem == null)
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(fsItem.FullName);
        }

        protected override async void Perform()
        {
            if (DataSourceBrowserControl.SelectedControlTree is not FileBrowserTreeWPF fileBrowserTree ||
                fileBrowserTree.SelectedItem is not TreeNodeFolderWPF node)
                 return;

            // The browser control receives only the target folder path; the clipboard item is not
            // read here.
            await DataSourceBrowserControl.Paste(node.FullPath);
        }
    }
}
