/*
 * Command that uploads local files through the file path browser control. It is shown only when no
 * resource catalog path is selected and enabled only when the base command and the directory check
 * both allow it. Performing it asks for files with an all-files filter and passes them to
 * UploadCommand.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandUpload : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandUpload(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            Descriptor = Localizable.Commands.FilePathBrowserControlUploadFiles;

            var uploadImage = IconManager.GetImage(Localizable.Images.UploadOnCloud);
            ToolbarImage = uploadImage;
            MenuImage = uploadImage;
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
            var filesToUpload = GetLocalFiles(
                "Upload Files",
                new[]
                {
                    FileType.All
                },
                FileUsage.None,
                string.Empty,
                true,
                null,
                "Select Files"
            );

            // A null or empty result ends the command before the control is called. Unlike the
            // folder upload, no refresh follows the upload here.
            if (filesToUpload is null || filesToUpload.Length == 0) return;

            await FilePathBrowserControl.UploadCommand(filesToUpload);
        }
    }
}
