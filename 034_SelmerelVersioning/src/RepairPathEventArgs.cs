/*
 * Event data carrying one message string, passed to Progress handlers by
 * Project.FireNotificationEvent.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Versioning
{
    public class RepairPathEventArgs: EventArgs
    {
        public string Message;

        public RepairPathEventArgs() { }
        public RepairPathEventArgs(string message)
        {
            Message = message;
        }
    }
}
