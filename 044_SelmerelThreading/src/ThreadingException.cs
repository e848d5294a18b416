/*
 * Threading exception built from a message, a message with an inner exception, or an ErrorInfo,
 * each passed to CPException; the pool throws it when closing.
 */
using Selmerel.Core;

namespace Selmerel.Threading
{
    public class ThreadingException : CPException
    {
        public ThreadingException(string message) : base(message)
        {
            ;
        }

        public ThreadingException(string message, System.Exception exception)
            : base(message, exception)
        {
            ;
        }

        public ThreadingException(ErrorInfo errorInfo) : base(errorInfo)
        {
            ;
        }
    }
}
