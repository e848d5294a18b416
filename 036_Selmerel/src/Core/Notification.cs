/*
 * Serializable message with an optional subject; the constructor records the current UTC time once
 * in NotificationDate, which has no setter.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class Notification
    {
        public Notification(string message, string subject = null)
        {
            Subject = subject;
            Message = message;
            NotificationDate = DateTime.UtcNow;

        }

        public string Subject { get; set; }
        public string Message { get; set; }
        public DateTime NotificationDate { get; }
    }
}
