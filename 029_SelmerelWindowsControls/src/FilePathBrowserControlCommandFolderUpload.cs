/*
 * Command that uploads local folders through the file path browser control. It is shown only when
 * no resource catalog path is selected, and it is enabled only when the base command and the
 * directory check both allow it.
 */
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandFolderUpload : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandFolderUpload(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            Descriptor = Localizable.Commands.FilePathBrowserControlUploadFolder;

            var image = IconManager.GetImage(Localizable.Images.UploadFolderOnCloud);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            get { return base.Enabled && FilePathBrowserControl.IsOnRootDirectoryOrHasParentDirectory; }
        }

        public override bool Visible
        {
            get { return base.Visible && !FilePathBrowserControl.IsResourceCatalogPathSelected(); }
        }

        protected override async Task PerformAsync()
        {
            var selectedFolders = GetLocalDirectories("Upload Directory");

            // A null or empty selection returns early, so no refresh happens.
            if (selectedFolders is null || selectedFolders.Length < 1) return;

            // Folders are uploaded one after another, each awaited before the next starts. The
            // view is refreshed once, after all of them have finished.
            foreach (var selectedFolder in selectedFolders)
            {
                await FilePathBrowserControl.UploadFolderCommand(selectedFolder);
            }

            FilePathBrowserControl.RefreshCommand();
        }
    }
}
