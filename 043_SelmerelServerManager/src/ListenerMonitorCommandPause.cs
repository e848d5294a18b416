/*
 * A server monitor command that carries the listener pause descriptor and uses
 * IconManager.MissingIconImage for both toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListenerMonitorCommandpause : MonitorCommandBase
    {
        public ListenerMonitorCommandpause()
        {
            Descriptor = Localizable.Commands.ListenerMonitorCommandPause;
            ToolbarImage = MenuImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }
}
