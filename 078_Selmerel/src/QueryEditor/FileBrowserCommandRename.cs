/*
 * Starts in-place renaming of the selected file in the file browser tree, and is visible only in
 * cloud deployments.
 */
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class FileBrowserCommandRename : DbBrowserCommandBase
    {
        public FileBrowserCommandRename()
        {
            Descriptor = Localizable.Commands.FileBrowserRename;
            var image = GetImage(Localizable.Images.Rename16);

            MenuImage = ToolbarImage = image;
            ToolbarImage = image;
        }

        public override bool Visible => JaldaLinContext.IsCloudDeployment;

        /// <summary>
        /// Unlike copy and delete, this command cannot rename folders; only a file node enables it.
        /// </summary>
        public override bool Enabled =>
            DataSourceBrowserControl.SelectedControlTree is FileBrowserTreeWPF fileBrowserTree &&
            fileBrowserTree.SelectedItem is TreeNodeFileWPF;

        protected override void Perform()
        {
            if (DataSourceBrowserControl.SelectedControlTree is not FileBrowserTreeWPF fileBrowserTree)
                return;

            // Perform only puts the tree into edit mode; this method renames no file.
            fileBrowserTree.BeginEdit();
        }
    }
}
