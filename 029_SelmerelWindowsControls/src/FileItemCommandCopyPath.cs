/*
 * Command that copies the path of the selected file browser item. It is enabled only for a
 * single-item selection, and the control call runs through AsyncHelpers.Start.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FileItemCommandCopyPath : FileItemCommandBase
    {
        public FileItemCommandCopyPath(IFileBrowserListControl fileBrowserListControl,
            List<IListItemFileBrowserBase> items, string directory)
            : base(fileBrowserListControl, items, directory)
        {
            var image = IconManager.GetImage(Localizable.Images.Copy16_Image);
            ToolbarImage = image;
            MenuImage = image;
            Descriptor = Localizable.Commands.FileBrowserCopyPath;
            IsAsync = true;
        }

        public override bool Enabled
        {
            // Exactly one item is required; an empty selection or a selection of two or more
            // disables the command.
            get { return Items.Count == 1; }
        }

        protected override Task PerformAsync()
        {
            // The task from AsyncHelpers.Start, which wraps the control call, is returned as the
            // command's task.
            return AsyncHelpers.Start(() => { FileBrowserListControl.CopyPathCommand(Items, Directory); });
        }
    }
}
