/*
 * Maps a ToastNotificationModel to the matching toast control subclass, passing the model to that
 * control's constructor.
 */
using System;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public static class ToastNotificationFactory
    {
        public static ToastNotificationControlWPF GetNotification(ToastNotificationModel model)
        {
            // A null model makes the switch input null, so it falls to the default arm and throws
            // NotImplementedException, as does any unlisted type.
            return model?.ToastNotificationType switch
            {
                ToastNotificationType.Success => new SuccessToastNotificationControlWPF(model),
                ToastNotificationType.Warning => new WarningToastNotificationControlWPF(model),
                ToastNotificationType.Info => new InfoToastNotificationControlWPF(model),
                ToastNotificationType.Error => new ErrorToastNotificationControlWPF(model),
                ToastNotificationType.Update => new UpdateToastNotificationControlWPF(model),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
