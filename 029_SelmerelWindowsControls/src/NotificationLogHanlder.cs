/*
 * Routes logged exceptions to toast notifications; constructing an instance registers it as the
 * static NotificationLogger.LoggerInstance, replacing any earlier one.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class NotificationLogHanlder : INotificationLogger
    {
        public NotificationLogHanlder()
        {
            NotificationLogger.LoggerInstance = this;
        }

        public void Log(Exception ex, ToastNotificationType toastNotificationType)
        {
            ToastNotification.ShowToastNotificationForException(toastNotificationType, ex);
        }
    }
}
