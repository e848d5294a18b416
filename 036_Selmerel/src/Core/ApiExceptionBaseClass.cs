using System;
using System.Net;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Base of the exceptions that stand for an HTTP error result of an API call. Each subclass fixes
    /// the status code it reports and the hint that tells the user how to rectify the error.
    /// </summary>
    [Serializable]
    public abstract class ApiExceptionBase : CPException
    {
        protected ApiExceptionBase(string message)
            : base(message)
        {
        }

        protected ApiExceptionBase(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ApiExceptionBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public abstract HttpStatusCode ErrorCode { get; }

        /// <summary>
        /// The status text, e.g. "(404) NotFound. "; subclasses append their localized hint to it.
        /// </summary>
        protected string HttpErrorStatusMessage => GetMessageForDuplicateCodes(ErrorCode) + ". ";

        public virtual string MessageToRectifyError => HttpErrorStatusMessage;

        /// <summary>
        /// Some status codes stand under two names (e.g. Ambiguous and MultipleChoices are both 300),
        /// so the text is built from the code passed in rather than from the exception type.
        /// </summary>
        protected static string GetMessageForDuplicateCodes(HttpStatusCode code)
        {
            return $"({(int)code}) {EnumProcessor.GetDescription(typeof(HttpStatusCode), code)}";
        }

        /// <summary>
        /// Creates the exception that stands for the status code; a code with no exception of its
        /// own gives the generic exception, which keeps the code.
        /// </summary>
        public static ApiExceptionBase Create(HttpStatusCode code, string message, Exception innerException)
        {
            switch (code)
            {
                case HttpStatusCode.BadRequest:
                    return new SelmerelApiBadRequestException(message, innerException);
                case HttpStatusCode.Forbidden:
                    return new SelmerelApiForbiddenException(message, innerException);
                case HttpStatusCode.NotFound:
                    return new SelmerelApiNotFoundException(message, innerException);
                case HttpStatusCode.InternalServerError:
                    return new SelmerelApiInternalServerErrorException(message, innerException);
                case HttpStatusCode.MethodNotAllowed:
                    return new SelmerelApiMethodNotAllowedException(message, innerException);
                case HttpStatusCode.Gone:
                    return new SelmerelApiGoneException(message, innerException);
                case HttpStatusCode.PaymentRequired:
                    return new SelmerelApiPaymentRequiredException(message, innerException);
                case HttpStatusCode.TooManyRequests:
                    return new SelmerelApiTooManyRequestException(message, innerException);
                case HttpStatusCode.NoContent:
                    return new SelmerelApiNoContentException(message, innerException);
                case HttpStatusCode.UnsupportedMediaType:
                    return new SelmerelApiInvalidContentTypeException(message, innerException);
                case HttpStatusCode.Ambiguous:
                    return new SelmerelApiMultipleChoicesException(message, innerException);
                case HttpStatusCode.Moved:
                    return new SelmerelApiMovedPermanentlyException(message, innerException);
                case HttpStatusCode.Found:
                    return new SelmerelApiFoundException(message, innerException);
                case HttpStatusCode.RedirectMethod:
                    return new SelmerelApiSeeOtherException(message, innerException);
                case HttpStatusCode.RedirectKeepVerb:
                    return new SelmerelApiRedirectKeepVerbException(message, innerException);
                default:
                    return new SelmerelApiGenericException(message, innerException, code);
            }
        }

        /// <summary>
        /// The hint that the exception for the status code gives, e.g. for 404 the status text
        /// followed by the request to supply valid input.
        /// </summary>
        public static string GetMessageToRectifyError(HttpStatusCode code)
        {
            return Create(code, string.Empty, null).MessageToRectifyError;
        }
    }
}
