/*
 * Abstract root of these HTTP exceptions, deriving from CPException and forwarding only the
 * message and inner exception.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

public abstract class HttpServerException : CPException
{
    public HttpServerException(string message) : base(message)
    {
    }

    public HttpServerException(string message, Exception innerException) :
        base(message, innerException)
    {
    }
}
