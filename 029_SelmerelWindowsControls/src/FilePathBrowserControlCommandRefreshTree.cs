/*
 * Variant of the refresh command that keeps its base's image, descriptor and async flag. It is
 * always enabled and calls the control's RefreshTree instead of RefreshCommand.
 */
using System.Threading.Tasks;
using Selmerel.UserInterface.Interfaces.FileBrowser;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandRefreshTree : FilePathBrowserControlCommandRefresh
    {
        public FilePathBrowserControlCommandRefreshTree(IFilePathBrowserControl control)
            : base(control)
        {
        }

        public override bool Enabled
        {
            get { return true; }
        }

        protected override Task PerformAsync()
        {
            FilePathBrowserControl.RefreshTree();
            return Task.CompletedTask;
        }
    }
}
