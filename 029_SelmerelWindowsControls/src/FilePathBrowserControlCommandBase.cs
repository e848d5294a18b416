/*
 * Base for file path browser commands. It holds the control that subclasses query for their state
 * and call to perform their action.
 */
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal abstract class FilePathBrowserControlCommandBase : CommandBaseWPF
    {
        protected readonly IFilePathBrowserControl FilePathBrowserControl;

        public FilePathBrowserControlCommandBase(IFilePathBrowserControl control)
        {
            FilePathBrowserControl = control;
        }
    }
}
