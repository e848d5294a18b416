/*
 * Delete command for the selected file browser items. It asks the user to confirm, then hands the
 * items and directory to the list control's asynchronous DeleteCommand and returns that task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using System.Windows;

namespace Selmerel.WindowsControls
{
    internal class FileItemCommandDelete : FileItemCommandBase
    {
        public FileItemCommandDelete(IFileBrowserListControl fileBrowserListControl,
            List<IListItemFileBrowserBase> items, string directory)
            : base(fileBrowserListControl, items, directory)
        {
            Descriptor = Localizable.Commands.FileBrowserDelete;
            var image = IconManager.GetImage(Localizable.Images.Delete);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get { return FileBrowserListControl.DeleteButtonEnabled; }
        }

        protected override Task PerformAsync()
        {
            var result = InfoBoxWPF.ShowYesNo(Localizable.Strings.SureYouWantToDeleteTheSelectedItems);
            // Only an explicit No cancels; any other result from the prompt goes on to the delete.
            if (result == MessageBoxResult.No)
            {
                return Task.CompletedTask;
            }

            // TaskInProgress is set only after the delete is confirmed and before the delete task
            // starts. A cancelled prompt leaves it unchanged.
            FileBrowserListControl.TaskInProgress = true;
            return FileBrowserListControl.DeleteCommand(Items, Directory);
        }
    }
}
