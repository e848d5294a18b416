/*
 * Concrete exception type beneath HttpServerException that HttpUnsupportedMediaTypeException
 * derives from; both constructors only forward their arguments to the base.
 */
using System;

namespace Selmerel.Transfer
{
    public class HttpClientErrorExceptionBase : HttpServerException
    {
        public HttpClientErrorExceptionBase(string message) : base(message)
        {
        }

        public HttpClientErrorExceptionBase(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
