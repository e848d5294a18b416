/*
 * CPException subtype carrying a message, an optional inner exception and a settable ErrorType
 * that starts out null.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class DBConnectionNotFoundException : CPException
    {
        public string? ErrorType { get; set; }

        public DBConnectionNotFoundException(string msg) : base(msg)
        {
        }

        public DBConnectionNotFoundException(string msg, Exception e) : base(msg, e)
        {
        }
    }
}
