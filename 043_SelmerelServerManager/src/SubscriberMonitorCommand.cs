/*
 * Four subscriber-monitor commands, for pause, restart, show events and start. Each one sets its
 * localized descriptor and uses IconManager.MissingIconImage for both its menu and toolbar images.
 * Each Perform method is empty, so invoking any of these commands has no effect.
 */
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class SubscriberMonitorCommandpause : MonitorCommandBase
    {
        public SubscriberMonitorCommandpause()
        {
            Descriptor = Localizable.Commands.SubscriberMonitorCommandPause;
            // The same image is set for menu and toolbar in one chained assignment, as in the
            // other three commands.
            MenuImage = ToolbarImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }

    public class SubscriberMonitorCommandRestart : MonitorCommandBase
    {
        public SubscriberMonitorCommandRestart()
        {
            Descriptor = Localizable.Commands.SubscriberMonitorCommandRestart;
            MenuImage = ToolbarImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }

    public class SubscriberMonitorCommandShowEvents : MonitorCommandBase
    {
        public SubscriberMonitorCommandShowEvents()
        {
            Descriptor = Localizable.Commands.SubscriberMonitorCommandShowEvents;
            MenuImage = ToolbarImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }

    public class SubscriberMonitorCommandStart : MonitorCommandBase
    {
        public SubscriberMonitorCommandStart()
        {
            Descriptor = Localizable.Commands.SubscriberMonitorCommandStart;
            MenuImage = ToolbarImage = IconManager.MissingIconImage;
        }

        protected override void Perform()
        {
        }
    }
}
