/*
 * Exception with a fixed message reporting that waiting for the message queue timed out.
 */
namespace Selmerel.DataTransfer.General;

public class QueueWaitTimeoutException : Exception
{
    public QueueWaitTimeoutException()
        : base("Timeout waiting for message queue to respond. Please contact support.")
    {
    }
}
