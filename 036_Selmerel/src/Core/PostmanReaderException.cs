/*
 * Raised when reading a collection file fails; it wraps the underlying exception.
 */
namespace Selmerel.Core
{
    public class PostmanReaderException : Exception
    {
        public PostmanReaderException(string msg, Exception ex) : base(msg, ex) { }
    }
}
