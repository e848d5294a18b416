/*
 * Cut command for the selected file browser items. Its enabled state comes from the list control's
 * cut flag, and performing it passes the stored items and directory to CutCommand synchronously.
 */
using System.Collections.Generic;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FileItemCommandCut : FileItemCommandBase
    {
        public FileItemCommandCut(IFileBrowserListControl fileBrowserListControl,
            List<IListItemFileBrowserBase> items, string directory)
            : base(fileBrowserListControl, items, directory)
        {
            Descriptor = Localizable.Commands.FileBrowserCut;
            var image = IconManager.GetImage(Localizable.Images.Cut16);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            get { return FileBrowserListControl.CutButtonEnabled; }
        }

        protected override void Perform()
        {
            // The items and directory are the ones captured when the command was built; they are
            // not read again from the control.
            FileBrowserListControl.CutCommand(Items, Directory);
        }
    }
}
