/*
 * Declares two serializable server exception types, one for a process that failed to start and one
 * for a shared connection that is not unique, each passing a message and optional inner exception
 * to ServerException.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    [Serializable]
    internal class ProcessStartException : ServerException
    {
        public ProcessStartException(string message) : base(message)
        {
        }

        public ProcessStartException(string message, Exception exception) : base(message, exception)
        {
        }
    }

    [Serializable]
    internal class SharedConnectionNotUniqueException : ServerException
    {
        public SharedConnectionNotUniqueException(string message) : base(message)
        {
        }

        public SharedConnectionNotUniqueException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}
