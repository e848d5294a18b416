/*
 * Base for commands that act on a selection in a file browser list. It keeps the list control, the
 * items and the directory, which subclasses pass to the control's command methods.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal abstract class FileItemCommandBase : CommandBaseWPF
    {
        protected readonly string Directory;
        protected readonly IFileBrowserListControl FileBrowserListControl;
        protected readonly List<IListItemFileBrowserBase> Items;

        public FileItemCommandBase(IFileBrowserListControl fileBrowserListControl,
            List<IListItemFileBrowserBase> items, string directory)
        {
            // The cast throws if the list control is not a WPF Control.
            ContextControl = (Control)fileBrowserListControl;
            Directory = directory;
            FileBrowserListControl = fileBrowserListControl;
            Items = items;
        }
    }
}
