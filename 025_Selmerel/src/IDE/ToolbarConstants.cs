/*
 * String keys and captions for the IDE's toolbars.
 */
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.IDE
{
    public static class ToolbarConstants
    {
        /// <summary>
        /// Same value as MainMenuItems.MainMenu, so the main menu toolbar and the menu root share
        /// one name.
        /// </summary>
        public const string MainMenuToolBar = "Main Menu";
        public const string TransferToolBar = "TransferToolBar";
        public const string UserToolBar = "UserToolBar";
        public const string UserToolBarText = "User";
        public const string NotifictionsToolBar = "NotificationsToolBar";
        public const string NotificationToolBarText = "Notifications";
        public const string UpdateCheckToolBarText = "Check for Updates";
        public const string ServerStatusToolBarText = "ServerStatus";
        
        public const string GettingStartedToolBarText = "GettingStarted";
    }
}
