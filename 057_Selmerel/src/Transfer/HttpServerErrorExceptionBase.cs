/*
 * Abstract exception type beneath HttpServerException, so it is only thrown through a subclass;
 * constructors pass the message and inner exception straight up.
 */
using System;

namespace Selmerel.Transfer
{
    public abstract class HttpServerErrorExceptionBase : HttpServerException
    {
        public HttpServerErrorExceptionBase(string message) : base(message)
        {
        }

        public HttpServerErrorExceptionBase(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
