/*
 * Plain data carrier for one toast: message, id, timestamp, type and an optional exception;
 * ToastNotificationFactory picks the control subclass from its type.
 */
using System;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class ToastNotificationModel
    {
        public string ToastMessage { get; set; } = string.Empty;

        /// <summary>
        /// Leaves ToastMessage empty, Exception null, ToastId zero and DateAndTime at DateTime's
        /// default value.
        /// </summary>
        public ToastNotificationModel()
        {
        }

        public ToastNotificationModel(string toastMessage, int toastId, DateTime dateTime, ToastNotificationType toastNotificationType, Exception ex = null)
        {
            ToastMessage = toastMessage;
            ToastId = toastId;
            DateAndTime = dateTime;
            ToastNotificationType = toastNotificationType;
            Exception = ex;
        }

        public int ToastId { get; set; }
        public DateTime DateAndTime { get; set; }

        public Exception Exception { get; set; }

        public ToastNotificationType ToastNotificationType { get; set; }
    }
}
