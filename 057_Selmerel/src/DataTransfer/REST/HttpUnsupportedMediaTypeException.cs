/*
 * Client-error exception for an unsupported media type; it adds no state and only forwards its
 * arguments to the base.
 */
using System;

namespace Selmerel.DataTransfer.REST;

public class HttpUnsupportedMediaTypeException : HttpClientErrorExceptionBase
{
    public HttpUnsupportedMediaTypeException(string message) : base(message)
    {
    }

    public HttpUnsupportedMediaTypeException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

}
