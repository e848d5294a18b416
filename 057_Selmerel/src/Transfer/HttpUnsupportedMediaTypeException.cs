/*
 * Concrete exception at the bottom of the HttpClientErrorExceptionBase, HttpServerException and
 * CPException chain; callers pass a message and optionally the exception that caused it.
 */
using System;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
    public class HttpUnsupportedMediaTypeException : HttpClientErrorExceptionBase
    {
        public HttpUnsupportedMediaTypeException(string message) : base(message)
        {
        }

        public HttpUnsupportedMediaTypeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
