/*
 * Two log levels: Error and Message.
 */
namespace Selmerel.QueryEditor
{
    public enum LogSeverity
    {
        Error,
        Message
    }
}
