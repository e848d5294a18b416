/*
 * Toolbar command for spawning test servers, shown with an add-style server group image.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandsSpawnTestServers : ServerExplorerCommandTestBase
    {
        public ServerExplorerCommandsSpawnTestServers()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandsSpawnTestServers;
            ToolbarImage = IconManager.GetImage(Localizable.Images.ServerGroup16, ImageMode.Add);
        }

        private string ProcPath
        {
            get
            {
                // This is plain concatenation, so the directory part has to end with a separator;
                // the debug path does.
                return ServerDirectory + ServieName + Extension;
            }
        }

        protected override void Perform()
        {
            NotYetImplemented();
        }

        private static bool ShouldShowPackagePicker()
        {
            bool ret;
            // A missing or non-boolean stored value leaves ret false.
            bool.TryParse(JaldaLinContext.Client.UserContext.Retrieve("PackagePickeDisabled"), out ret);
            return ret;
        }
    }
}
