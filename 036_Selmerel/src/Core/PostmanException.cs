/*
 * Raised for conversion failures; it carries only a message, with no inner exception.
 */
namespace Selmerel.Core
{
    public class PostmanException : Exception
    {
        public PostmanException(string msg) : base(msg) { }
    }
}
