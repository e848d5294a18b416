/*
 * Exception type for this server layer; each of its five constructors forwards unchanged to the
 * matching CPException constructor, so it can be built from a message, an inner exception, an
 * ErrorInfo, or pairs of these.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class AdmServerException : CPException
    {
        public AdmServerException(string message)
            : base(message)
        {
        }


        public AdmServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public AdmServerException(Exception innerException)
            : base(innerException)
        {
        }

        public AdmServerException(ErrorInfo errorInfo)
            : base(errorInfo)
        {
        }

        public AdmServerException(ErrorInfo errorInfo, Exception innerException)
            : base(errorInfo, innerException)
        {
        }
    }
}
