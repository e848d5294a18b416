/*
 * Refresh command for the file path browser. It is enabled by the control's directory check, and
 * performing it calls RefreshCommand before returning a completed task.
 */
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandRefresh : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandRefresh(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            var image = IconManager.GetImage(Localizable.Images.Refresh16);
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.FilePathBrowserControlRefresh;
        }

        public override bool Enabled
        {
            get { return FilePathBrowserControl.IsOnRootDirectoryOrHasParentDirectory; }
        }

        protected override Task PerformAsync()
        {
            // The refresh runs synchronously, so the returned task is already complete.
            FilePathBrowserControl.RefreshCommand();
            return Task.CompletedTask;
        }
    }
}
