/*
 * A CPException subtype whose only constructor passes the message to the base.
 */
namespace Selmerel.Core
{
    public class LocalFileAccessException : CPException
    {
        public LocalFileAccessException(string msg)
            : base(msg)
        {
        }
    }
}
