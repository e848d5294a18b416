/*
 * A single process-wide instance relays toast models and dockable-window visibility changes to
 * whoever subscribes, holding no state besides its two events.
 */
using System;

namespace Selmerel.WindowsControls
{
    public class ToastNotificationsController
    {
        public delegate void NotifyToastThrown(ToastNotificationModel model);

        public delegate void NotificationDockableWindowDisplayed(bool isVisible);

        public event NotifyToastThrown OnToastThrown;

        public event NotificationDockableWindowDisplayed OnNotificationDockableWindowDisplayed;

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, on the first
        /// GetCurrentInstance call, even when threads race.
        /// </summary>
        private static readonly Lazy<ToastNotificationsController> _toastNotificationsController =
            new(() => new ToastNotificationsController());

        private ToastNotificationsController()
        {
        }

        public static ToastNotificationsController GetCurrentInstance()
        {
            return _toastNotificationsController.Value;
        }

        public void ThrowToastNotificationModel(ToastNotificationModel model)
        {
            // Null models are dropped without raising OnToastThrown.
            if (model == null)
            {
                return;
            }

            OnToastThrown?.Invoke(model);
        }

        public void ChangedVisibility(bool notificationRead)
        {
            OnNotificationDockableWindowDisplayed?.Invoke(notificationRead);
        }
    }
}
