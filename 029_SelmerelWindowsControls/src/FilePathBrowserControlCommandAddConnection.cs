/*
 * File path browser command whose only action is to call the control's AddConnectionCommand and
 * return a completed task. It does not override Enabled, so its enabled state is whatever the base
 * command reports.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using Task = System.Threading.Tasks.Task;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandAddConnection : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandAddConnection(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            var image = IconManager.GetImage(Localizable.Images.AddConnection);
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.FilePathBrowserControlAddConnection;
        }

        protected override Task PerformAsync()
        {
            FilePathBrowserControl.AddConnectionCommand();
            return Task.CompletedTask;
        }
    }
}
