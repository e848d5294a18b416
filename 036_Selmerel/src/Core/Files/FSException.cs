/*
 * Defines the exceptions thrown by the file providers. FSException carries an ErrorCode, set only
 * by the constructor that takes one, and otherwise forwards to CPException's message,
 * inner-exception, ErrorInfo and serialization constructors. FSFolderExistsException derives from
 * FSException, but FSDataNotFoundException derives from CPException directly, so catching
 * FSException does not catch it.
 */
using System.Runtime.Serialization;

namespace Selmerel.Core.Files;

public class FSException : CPException
{
    public readonly ErrorCode ErrorCode;

    public FSException(string message, ErrorCode errorCode) : base(message)
    {
        ErrorCode = errorCode;
    }

    public FSException(string message) : base(message)
    {
    }

    public FSException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public FSException(Exception innerException) : base(innerException)
    {
    }

    public FSException(ErrorInfo errorInfo) : base(errorInfo)
    {
    }

    public FSException(ErrorInfo errorInfo, Exception innerException) : base(errorInfo, innerException)
    {
    }

    public FSException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

public class FSDataNotFoundException : CPException
{
    public FSDataNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

public class FSFolderExistsException : FSException
{
    public FSFolderExistsException(string message) : base(message)
    {
    }
}
