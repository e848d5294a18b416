/*
 * Command that creates a folder in the file path browser. It is enabled by the control's directory
 * check and awaits the control's CreateFolderCommandAsync.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandCreateFolder : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandCreateFolder(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            var image = IconManager.GetImage(Localizable.Images.AddFolder);
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.FilePathBrowserControlCreateFolder;
        }

        public override bool Enabled
        {
            get { return FilePathBrowserControl.IsOnRootDirectoryOrHasParentDirectory; }
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            // Awaiting keeps the command running until folder creation completes, and any
            // exception is carried through this task.
            await FilePathBrowserControl.CreateFolderCommandAsync();
        }
    }
}
