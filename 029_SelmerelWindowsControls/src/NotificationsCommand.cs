using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;
using Localizable = Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Enums;
using Selmerel.WindowsControls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Toolbar command that opens the notifications panel and swaps its icon to show unread
    /// notices.
    /// </summary>
    public class NotificationsCommand : CommandBaseWPF
    {
        private readonly ToastNotificationsController _toastNotificationsController;
        public NotificationsCommand()
        {
            _toastNotificationsController = ToastNotificationsController.GetCurrentInstance();
            Category = "Notifications";
            Name = "NotificationsCommand";
            MenuImage = ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.NotificationsControl);
            Descriptor = Selmerel.Localization.Localizable.Commands.NotificationsControl;
            _toastNotificationsController.OnToastThrown += ToastNotificationsController_OnToastThrown;
            _toastNotificationsController.OnNotificationDockableWindowDisplayed += ToastNotificationsController_OnNotificationDockableWindowDisplayed;
        }

        /// <summary>
        /// Static, so every instance shares one read state. True means the plain icon, false means
        /// the new-notification icon.
        /// </summary>
        private static bool _defaultImage = true;

        private void ToastNotificationsController_OnNotificationDockableWindowDisplayed(bool notificationRead)
        {
            try
            {
                _defaultImage = notificationRead;
                UpdateToolbarImage();
            }
            catch (System.Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private void ToastNotificationsController_OnToastThrown(ToastNotificationModel model)
        {
            try
            {
                // A new toast counts as read only if the panel is both focused and visible at that
                // moment.
                _defaultImage = IsDockableWindowActiveAndVisible();
                UpdateToolbarImage();
            }
            catch (System.Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private static bool IsDockableWindowActiveAndVisible()
        {
            var isDockableWindowActive = IdeManager.Instance.IsDockableWindowFocused("NotificationsControl");
            var isDockableWindowVisible = IdeManager.Instance.IsDockableWindowVisible("NotificationsControl");
            return isDockableWindowActive && isDockableWindowVisible;
        }

        private void UpdateToolbarImage()
        {
            var sbUpdateImageCommand = new StringBuilder();
            sbUpdateImageCommand.Append(Category);
            sbUpdateImageCommand.Append(".");
            sbUpdateImageCommand.Append(Name);
            UpdateImage(sbUpdateImageCommand.ToString());
        }
        private static void UpdateImage(string command)
        {
            var toolbar = IdeManager.Instance.NotificationsToolBar;
            // The command link is found by the text "Category.Name"; if the toolbar has no link,
            // nothing happens.
            var index = toolbar.CommandLinks.IndexOf(command, false, null);
            if (index < 0) return;
            toolbar.CommandLinks[index].CommandCore.Image = GetCommandImage();
            toolbar.Invalidate(SelmerelInvalidationLevels.ElementAndChildren, SelmerelInvalidationTypes.All);
            toolbar.UpdateLayout();
        }

        private static ImageSource GetCommandImage()
        {
            return _defaultImage
                ? IconManager.GetImage(Selmerel.Localization.Localizable.Images.NotificationsControl)
                : IconManager.GetImage(Selmerel.Localization.Localizable.Images.NotificationsControlNewNotification);
        }
        protected override void Perform()
        {
            try
            {
                //Check if dockable window is active and visible
                if (IsDockableWindowActiveAndVisible())
                {
                    IdeManager.Instance.ActivateDockableWindow("NotificationsControl", true);
                    return;
                }

                _defaultImage = true;
                UpdateToolbarImage();
                // Deferred to the dispatcher so the dock changes run after the current command
                // finishes.
                Application.Current.MainWindow.Dispatcher.BeginInvoke(SetToolWindowDefaultProperties);
            }
            catch (System.Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private void SetToolWindowDefaultProperties()
        {
            SetDockableWindowStateAndSize("NotificationsControl");
            IdeManager.Instance.ActivateDockableWindow("NotificationsControl", true);
        }

        private void SetDockableWindowStateAndSize(string key)
        {
            if (!IdeManager.Instance.DockableWindows.ContainsKey(key)
                || !((IdeManagerWpf)IdeManager.Instance).DockManager.ToolWindows.Contains(key))
                throw new Selmerel.Core.CPException(string.Format(Selmerel.Localization.Localizable.Messages.DockableWindowP0WasNotFound.Text, key));

            var window = ((IdeManagerWpf)IdeManager.Instance).DockManager.ToolWindows[key];

            window.SizeToContentModes = QuaneniaSoftware.Windows.Controls.Docking.SizeToContentModes.Width;
            // Opens as an auto-hide pane sized to its content width.
            window.State = QuaneniaSoftware.Windows.Controls.Docking.DockingWindowState.AutoHide;
        }
    }
}
