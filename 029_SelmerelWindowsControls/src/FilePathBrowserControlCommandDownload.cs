/*
 * Download command shown only when the control reports no resource catalog path selected. It is
 * enabled only when both the base command and the control's directory check allow it. Performing
 * it gets a local directory and passes it to the control's DownloadCommand.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandDownload : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandDownload(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            Descriptor = Localizable.Commands.FilePathBrowserControlDownload;

            var image = IconManager.GetImage(Localizable.Images.DownloadFromCloud);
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

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            const string downloadFolderName = "Download";
            var filePath = GetLocalDirectory(downloadFolderName);

            // A null path ends the command without calling the control.
            if (filePath is null) return;

            await FilePathBrowserControl.DownloadCommand(filePath);
        }
    }
}
