/*
 * Checkable command that toggles the browser's right pane. Its checked state is derived from the
 * control's split container panel status, and performing it calls RightPaneToggleCommand and
 * returns a completed task.
 */
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandToggleRightPane : FilePathBrowserControlCommandBase
    {
        public FilePathBrowserControlCommandToggleRightPane(IFilePathBrowserControl control)
            : base(control)
        {
            IsAsync = true;
            var image = IconManager.GetImage("DataModelTransaction");
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.FilePathBrowserControlToggleRightPane;
            IsCheckable = true;
        }

        public override bool Checked
        {
            get
            {
                // Checked is the inverse of the status: a status of false shows the command as
                // checked, and true shows it as unchecked.
                var isActive = !FilePathBrowserControl.GetSplitContainerPanelStatus();
                return isActive;
            }
        }

        protected override Task PerformAsync()
        {
            FilePathBrowserControl.RightPaneToggleCommand();
            return Task.CompletedTask;
        }
    }
}
