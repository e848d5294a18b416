/*
 * Abstract root of the HTTP exception types, extending CPException; both constructors hand the
 * message and optional inner exception to it.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

public abstract class HttpServerException : CPException
{
    public HttpServerException(string message) : base(message)
    {
        
    }

    public HttpServerException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
