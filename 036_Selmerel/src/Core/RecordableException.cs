/*
 * CPException subtype with no state of its own; its five constructors forward unchanged to the
 * base overloads taking a message, inner exception, ErrorInfo or combinations.
 */
namespace Selmerel.Core;

public class RecordableException : CPException
{
    public RecordableException(string message) : base(message)
    {
    }

    public RecordableException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public RecordableException(Exception innerException) : base(innerException)
    {
    }

    public RecordableException(ErrorInfo errorInfo) : base(errorInfo)
    {
    }

    public RecordableException(ErrorInfo errorInfo, Exception innerException) : base(errorInfo, innerException)
    {
    }
}
