/*
 * Two toolbar and menu commands move a file path browser back and forward through its navigation.
 * Each command takes its image and descriptor at construction and reads its enabled state from the
 * shared control. Performing a command calls the control's matching method synchronously and then
 * returns a completed task.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandBack : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandBack(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            var image = IconManager.GetImage(Localizable.Images.Previous16);
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.CloudFileBrowserCommandGoBack;
        }

        public override bool Enabled
        {
            // The flag is read from the control on every query, so the command stores no state of
            // its own.
            get { return FilePathBrowserControl.BackButtonEnabled; }
        }

        protected override Task PerformAsync()
        {
            // The control call finishes before the task is returned, so the task is already
            // complete when the caller sees it.
            FilePathBrowserControl.BackButtonCommand();
            return Task.CompletedTask;
        }
    }

    internal class FilePathBrowserControlCommandForward : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandForward(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            var image = IconManager.GetImage(Localizable.Images.Next16);
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.CloudFileBrowserCommandGoForward;
        }

        public override bool Enabled
        {
            get { return FilePathBrowserControl.ForwardButtonEnabled; }
        }

        protected override Task PerformAsync()
        {
            FilePathBrowserControl.ForwardBackButtonCommand();
            return Task.CompletedTask;
        }
    }
}
