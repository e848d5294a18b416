/*
 * Carries a server-side error to the client. It can be built from a message, an inner exception or
 * a deserialized ErrorInfo, and has a settable HTTP ResponseCode. When built from ErrorInfo, the
 * stack trace that came from the server replaces the local one.
 */
using System;
using System.Runtime.Serialization;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    [Serializable]
    public class ServiceException : ServerException
    {
        /// <summary>
        /// Set only by the ErrorInfo constructor; empty or null means the local stack trace is
        /// used.
        /// </summary>
        private readonly string _StackTrace;

        public ServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Reuses the inner exception's message as its own.
        /// </summary>
        public ServiceException(Exception inner) : this(inner.Message, inner)
        {
        }

        public ServiceException(ErrorInfo e) : base(e)
        {
            _StackTrace = e.StackTrace;
        }

        public ServiceException(string message, Exception except)
            : base(message, except)
        {
        }

        protected ServiceException
            (SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public int ResponseCode { get; set; }

        /// <summary>
        /// Prefers the stack trace taken from ErrorInfo over the one captured locally.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                if (!string.IsNullOrEmpty(_StackTrace))
                    return _StackTrace;

                return base.StackTrace;
            }
        }

        public override void GetObjectData
        (SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
