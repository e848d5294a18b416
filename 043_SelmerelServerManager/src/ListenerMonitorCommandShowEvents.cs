/*
 * A server monitor command that carries the listener show-events descriptor and uses
 * IconManager.MissingIconImage for toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListenerMonitorCommandShowEvents : MonitorCommandBase
    {
        public ListenerMonitorCommandShowEvents()
        {
            Descriptor = Localizable.Commands.ListenerMonitorCommandShowEvents;
            ToolbarImage = MenuImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }
}
