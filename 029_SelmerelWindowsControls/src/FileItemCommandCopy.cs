/*
 * Copy command for the selected file browser items. Its enabled state comes from the list
 * control's copy flag, and performing it passes the stored items and directory to CopyCommand
 * synchronously.
 */
using System.Collections.Generic;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FileItemCommandCopy : FileItemCommandBase
    {
        public FileItemCommandCopy(IFileBrowserListControl fileBrowserListControl,
            List<IListItemFileBrowserBase> items, string directory)
            : base(fileBrowserListControl, items, directory)
        {
            Descriptor = Localizable.Commands.FileBrowserCopy;
            var image = IconManager.GetImage(Localizable.Images.Copy16);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            // The flag is queried on every read, so it lives only in the control.
            get { return FileBrowserListControl.CopyButtonEnabled; }
        }

        protected override void Perform()
        {
            FileBrowserListControl.CopyCommand(Items, Directory);
        }
    }
}
