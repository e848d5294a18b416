/*
 * Log message kind; Error is 0, the default.
 */
namespace Selmerel.Core
{
    public enum LogMessageType
    {
        Error,
        Warning,
        Info,
        Regression,
    }
}
