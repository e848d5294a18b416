/*
 * Copies the selected item's path to the clipboard, using the controller's project file path
 * instead when the selection is the project node.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandCopyFullPath : ProjectExplorerCommandBase
    {
        public ProjectExplorerCommandCopyFullPath()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandCopyFullPath;
            var image = IconManager.GetImage(Localizable.Images.Copy16);

            MenuImage = image;
            ToolbarImage = image;
        }

        protected override void Perform()
        {
            var projectFilepath = CurrentItem?.GetItemPath();
            if (IsProjectNode())
            {
                projectFilepath = Controller?.ProjectFilePath;
            }
            
            // Clipboard.SetText throws ArgumentNullException for a null string, as when no path
            // could be found.
            Clipboard.SetText(projectFilepath);
        }
    }
}
