/*
 * Contract for logging an exception together with a toast notification type.
 */
using System;
using Selmerel.Core;

namespace Selmerel.BaseControls;

public interface INotificationLogger
{
    void Log(Exception ex, ToastNotificationType toastNotificationType);
}
