/*
 * Deletes the selected project item through the controller after the user answers yes to a
 * localized confirmation; answering no leaves everything untouched.
 */
using System.Windows;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandDeleteItem : ProjectExplorerCommandBase
    {
        public ProjectExplorerCommandDeleteItem()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandDeleteItem;
            var image = IconManager.GetImage(Localizable.Images.DeleteIcon);

            MenuImage = image;
            ToolbarImage = image;
        }

        protected override void Perform()
        {

            // The prompt calls folders a directory and every other item type a file, and the
            // item's name is filled in after that word.
            var message = CurrentItem is ProjectItemFolder ? "directory" : "file";

            if (!InfoBoxInvoker.ShowYesNo(Form,
                    string.Format(Localizable.Messages.Areyousureyouwanttodelete.Text, message, CurrentItem.Name)))
            {
                return;
            }

            Controller.Delete(CurrentItem);
        }
    }
}
