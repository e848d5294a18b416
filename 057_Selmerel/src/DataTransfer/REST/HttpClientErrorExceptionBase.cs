/*
 * Concrete base for client-error HTTP exceptions; it only forwards the message and inner exception
 * upward.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataTransfer.REST;

public class HttpClientErrorExceptionBase : HttpServerException
{
    public HttpClientErrorExceptionBase(string message) : base(message)
    {
    }

    public HttpClientErrorExceptionBase(string message, Exception innerException)
        : base(message, innerException)
    {
    }

}
