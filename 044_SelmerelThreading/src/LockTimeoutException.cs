/*
 * Exception thrown when waiting to acquire a pooled resource times out.
 */
using Selmerel.Core;

namespace Selmerel.Threading
{
    public class LockTimeoutException : CPException
    {
        public LockTimeoutException(string message) : base(message)
        {
            ;
        }
    }
}
