/*
 * A server monitor command that carries the listener restart descriptor and uses
 * IconManager.MissingIconImage for both toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListenerMonitorCommandRestart : MonitorCommandBase
    {
        public ListenerMonitorCommandRestart()
        {
            Descriptor = Localizable.Commands.ListenerMonitorCommandRestart;
            ToolbarImage = MenuImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }
}
