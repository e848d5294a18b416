/*
 * Abstract base for server-error HTTP exceptions; its constructors only pass the message and inner
 * exception up.
 */
using System;

namespace Selmerel.DataTransfer.REST;

public abstract class HttpServerErrorExceptionBase : HttpServerException
{
    public HttpServerErrorExceptionBase(string message) : base(message)
    {
    }
    public HttpServerErrorExceptionBase(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
