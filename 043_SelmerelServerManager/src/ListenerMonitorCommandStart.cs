/*
 * A server monitor command that carries the listener start descriptor and uses
 * IconManager.MissingIconImage for both toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListenerMonitorCommandStart : MonitorCommandBase
    {
        public ListenerMonitorCommandStart()
        {
            Descriptor = Localizable.Commands.ListenerMonitorCommandStart;
            ToolbarImage = MenuImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }
}
