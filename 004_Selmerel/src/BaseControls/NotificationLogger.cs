/*
 * Forwards exceptions to a replaceable logger, skipping those whose message is null, empty or
 * whitespace, and doing nothing while LoggerInstance is unset.
 */
using Selmerel.Core;
using System;

namespace Selmerel.BaseControls;

public static class NotificationLogger
{
    public static INotificationLogger LoggerInstance { get; set; }

    public static void Log(Exception ex, ToastNotificationType toastNotificationType)
    {
        if (string.IsNullOrWhiteSpace(ex.Message))
        {
            return;
        }

        LoggerInstance?.Log(ex, toastNotificationType);
    }
}
