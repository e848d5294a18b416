/*
 * Exception that BasePoller.RaiseError wraps messages in before sending them to Error.
 */
using System;

namespace Selmerel.DataContracts
{
    public class PollerException : Exception
    {
        public PollerException()
        {
        }

        public PollerException(string message)
            : base(message)
        {

        }
    }
}
