/*
 * CPException subtype with only message and message-plus-inner constructors and no added state.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class SessionExpiredException : CPException
    {
        public SessionExpiredException(string message) : base(message)
        {
        }

        public SessionExpiredException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
