/*
 * Exception hierarchy that lets code signal a specific HTTP status: each concrete subclass fixes
 * ErrorCode to one status, and ApiErrorHandler uses that code and the exception message for the
 * response it writes.
 */
using System;
using System.Net;

namespace Selmerel.TransferServiceSkeleton.Error_Handling
{
    public abstract class ApiExceptionBase : Exception
    {
        /// <summary>
        /// Read by ApiErrorHandler as the response status; each subclass returns a constant, so the
        /// status depends only on the exception type.
        /// </summary>
        public abstract HttpStatusCode ErrorCode { get; }

        public ApiExceptionBase() : base() { }

        /// <summary>
        /// The message set here reaches the client unchanged through ApiErrorHandler, so it should
        /// be fit for callers to see.
        /// </summary>
        public ApiExceptionBase(string message) : base(message) { }

    }

    public class SelmerelApiUnauthorizedException : ApiExceptionBase
    {
        public override HttpStatusCode ErrorCode { get { return HttpStatusCode.Unauthorized; } }

        public SelmerelApiUnauthorizedException() : base() { }

        public SelmerelApiUnauthorizedException(string message) : base(message) { }
    }

    public class SelmerelApiNotFoundException : ApiExceptionBase
    {
        public override HttpStatusCode ErrorCode { get { return HttpStatusCode.NotFound; } }

        public SelmerelApiNotFoundException() : base() { }

        public SelmerelApiNotFoundException(string message) : base(message) { }
    }

    public class SelmerelApiBadRequestException : ApiExceptionBase
    {
        public override HttpStatusCode ErrorCode { get { return HttpStatusCode.BadRequest; } }
        public SelmerelApiBadRequestException() : base() { }

        public SelmerelApiBadRequestException(string message) : base(message) { }
    }

    public class SelmerelApiForbiddenException : ApiExceptionBase
    {
        public override HttpStatusCode ErrorCode { get { return HttpStatusCode.Forbidden; } }
        public SelmerelApiForbiddenException() : base() { }

        public SelmerelApiForbiddenException(string message) : base(message) { }
    }
}
