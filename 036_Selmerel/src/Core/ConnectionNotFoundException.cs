/*
 * CPException subtype with message and inner-exception constructors; its optional ErrorType stays
 * null unless a caller sets it.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class ConnectionNotFoundException : CPException
    {
        public string? ErrorType { get; set; }

        public ConnectionNotFoundException(string msg) : base(msg)
        {
        }

        public ConnectionNotFoundException(string msg, Exception e) : base(msg, e)
        {
        }
    }
}
