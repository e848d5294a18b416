/*
 * Rename command that is enabled only when exactly one non-directory item is selected and the
 * control allows renaming. Performing it hands the item list to the control's RenameCommand inside
 * AsyncHelpers.Start and returns the resulting task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FileItemCommandRename : FileItemCommandBase
    {
        public FileItemCommandRename(IFileBrowserListControl fileBrowserListControl,
            List<IListItemFileBrowserBase> items, string directory)
            : base(fileBrowserListControl, items, directory)
        {
            Descriptor = Localizable.Commands.FileBrowserRename;
            var image = IconManager.GetImage(Localizable.Images.Rename16);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get { return CanRenameItem() && FileBrowserListControl.RenameButtonEnabled; }
        }

        private bool CanRenameItem()
        {
            if (Items.Count != 1) return false;

            var item = Items.FirstOrDefault();
            // A null item or a null FSItem makes isDirectory null, which is not equal to false, so
            // the command stays disabled. Only an item whose IsDirectory is known to be false
            // passes.
            var isDirectory = item?.FSItem?.IsDirectory;

            return isDirectory == false;
        }

        protected override Task PerformAsync()
        {
            return AsyncHelpers.Start(() => { FileBrowserListControl.RenameCommand(Items); });
        }
    }
}
