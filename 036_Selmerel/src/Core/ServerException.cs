using System;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Raised when the server cannot be reached or reports an error; built from a message, a
    /// message and its cause, or the ErrorInfo the server returned.
    /// </summary>
    [Serializable]
    public class ServerException : CPException
    {
        public ServerException(string message)
            : base(message)
        {
        }

        public ServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ServerException(ErrorInfo errorInfo)
            : base(errorInfo)
        {
        }

        protected ServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
