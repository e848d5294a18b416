/*
 * Defines one exception type per HTTP status that the API layer can report, each deriving from
 * ApiExceptionBase. Each type fixes ErrorCode to its status. Most types build
 * MessageToRectifyError by appending a localized hint to the base's HttpErrorStatusMessage, so a
 * caller can show a status-specific remedy from the type alone. The redirect and multiple-choice
 * types ask the base's GetMessageForDuplicateCodes instead, because each of those statuses has two
 * names in HttpStatusCode. SelmerelApiGenericException covers any other status: it stores the code
 * it is given and formats its message from that code and the code's description.
 */
using Selmerel.Localization;
using System;
using System.Net;
using RestSharp;

namespace Selmerel.Core
{
    /// <summary>
    /// Maps to 404; its remedy text asks the user for valid input.
    /// </summary>
    public class SelmerelApiNotFoundException : ApiExceptionBase
    {
        public SelmerelApiNotFoundException(string message)
            : base(message)
        {
        }

        public SelmerelApiNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.NotFound;

        /// <summary>
        /// The expression is evaluated on each read, not stored when the exception is constructed.
        /// </summary>
        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.ProvideValidInput.Text;
    }

    /// <summary>
    /// Maps to 400; unlike the other types, it can carry an ApiExceptionErrorInfo or a help link.
    /// </summary>
    public class SelmerelApiBadRequestException : ApiExceptionBase
    {
        public SelmerelApiBadRequestException(string message)
            : base(message)
        {
            // Only this constructor wraps the message in a new ErrorInfo, with null as its second
            // argument; the inner-exception and help-link constructors do not set ErrorInfo.
            ErrorInfo = new ApiExceptionErrorInfo(message, null);
        }

        public SelmerelApiBadRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Takes its Message from the error info, so errorInfo must not be null.
        /// </summary>
        public SelmerelApiBadRequestException(ApiExceptionErrorInfo errorInfo)
            : base(errorInfo.Message)
        {
            ErrorInfo = errorInfo;
        }

        public SelmerelApiBadRequestException(string message, string helpLink)
            : base(message)
        {
            // HelpLink is the standard Exception property, set here after the base constructor has
            // run.
            HelpLink = helpLink;
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.BadRequest;

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text;
    }

    /// <summary>
    /// Maps to 403, with a hint that the API is forbidden.
    /// </summary>
    public class SelmerelApiForbiddenException : ApiExceptionBase
    {
        public SelmerelApiForbiddenException(string message)
            : base(message)
        {
        }

        public SelmerelApiForbiddenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.ApiIsForbidden.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.Forbidden;
    }

    /// <summary>
    /// Maps to 500, with a hint that an internal server error occurred.
    /// </summary>
    public class SelmerelApiInternalServerErrorException : ApiExceptionBase
    {
        public SelmerelApiInternalServerErrorException(string message)
            : base(message)
        {
        }

        public SelmerelApiInternalServerErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.InternalServerErrorOccured.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.InternalServerError;
    }

    /// <summary>
    /// Maps to 405, where the method is not allowed on the requested path.
    /// </summary>
    public class SelmerelApiMethodNotAllowedException : ApiExceptionBase
    {
        public SelmerelApiMethodNotAllowedException(string message)
            : base(message)
        {
        }

        public SelmerelApiMethodNotAllowedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.MethodNotAllowedOnPath.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.MethodNotAllowed;
    }

    /// <summary>
    /// Maps to 410.
    /// </summary>
    public class SelmerelApiGoneException : ApiExceptionBase
    {
        public SelmerelApiGoneException(string message)
            : base(message)
        {
        }

        public SelmerelApiGoneException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.GoneAPiException.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.Gone;
    }

    /// <summary>
    /// Maps to 402.
    /// </summary>
    public class SelmerelApiPaymentRequiredException : ApiExceptionBase
    {
        public SelmerelApiPaymentRequiredException(string message)
            : base(message)
        {
        }

        public SelmerelApiPaymentRequiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.PaymentRequiredException.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.PaymentRequired;
    }

    /// <summary>
    /// Maps to 429.
    /// </summary>
    public class SelmerelApiTooManyRequestException : ApiExceptionBase
    {
        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.ToManyRequest.Text;

        public SelmerelApiTooManyRequestException(string message)
            : base(message)
        {
        }

        public SelmerelApiTooManyRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.TooManyRequests;
    }

    /// <summary>
    /// Maps to 204, so a response with no content is reported as an error, with a hint about the
    /// empty response.
    /// </summary>
    public class SelmerelApiNoContentException : ApiExceptionBase
    {
        public SelmerelApiNoContentException(string message)
            : base(message)
        {
        }

        public SelmerelApiNoContentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.ApiReturnedEmptyResponse.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.NoContent;
    }

    /// <summary>
    /// Maps to 415, for a content type the API does not support.
    /// </summary>
    public class SelmerelApiInvalidContentTypeException : ApiExceptionBase
    {
        public SelmerelApiInvalidContentTypeException(string message)
            : base(message)
        {
        }

        public SelmerelApiInvalidContentTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError => HttpErrorStatusMessage + Localizable.Messages.ApiUnsupportedContentType.Text;

        public override HttpStatusCode ErrorCode => HttpStatusCode.UnsupportedMediaType;
    }

    /// <summary>
    /// Maps to 300, which HttpStatusCode names both Ambiguous and MultipleChoices.
    /// </summary>
    public class SelmerelApiMultipleChoicesException : ApiExceptionBase
    {
        public SelmerelApiMultipleChoicesException(string message)
            : base(message)
        {
        }

        public SelmerelApiMultipleChoicesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError
        {
            // Passes its own status to GetMessageForDuplicateCodes instead of appending a
            // localized hint; the four redirect types below follow the same pattern with their own
            // codes.
            get => GetMessageForDuplicateCodes(HttpStatusCode.Ambiguous);
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.Ambiguous;
    }

    /// <summary>
    /// Maps to 301, which HttpStatusCode names both Moved and MovedPermanently.
    /// </summary>
    public class SelmerelApiMovedPermanentlyException : ApiExceptionBase
    {
        public SelmerelApiMovedPermanentlyException(string message)
            : base(message)
        {
        }

        public SelmerelApiMovedPermanentlyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError 
        {
            get => GetMessageForDuplicateCodes(HttpStatusCode.Moved);
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.Moved;
    }

    /// <summary>
    /// Maps to 302, which HttpStatusCode names both Found and Redirect.
    /// </summary>
    public class SelmerelApiFoundException : ApiExceptionBase
    {
        public SelmerelApiFoundException(string message)
            : base(message)
        {
        }

        public SelmerelApiFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError 
        {
            get => GetMessageForDuplicateCodes(HttpStatusCode.Found);
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.Found;
    }

    /// <summary>
    /// Maps to 303, which HttpStatusCode names both RedirectMethod and SeeOther.
    /// </summary>
    public class SelmerelApiSeeOtherException : ApiExceptionBase
    {
        public SelmerelApiSeeOtherException(string message)
            : base(message)
        {
        }

        public SelmerelApiSeeOtherException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError
        {
            get => GetMessageForDuplicateCodes(HttpStatusCode.RedirectMethod);
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.RedirectMethod;
    }

    /// <summary>
    /// Maps to 307, which HttpStatusCode names both RedirectKeepVerb and TemporaryRedirect.
    /// </summary>
    public class SelmerelApiRedirectKeepVerbException : ApiExceptionBase
    {
        public SelmerelApiRedirectKeepVerbException(string message)
            : base(message)
        {
        }

        public SelmerelApiRedirectKeepVerbException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string MessageToRectifyError 
        {
            get => GetMessageForDuplicateCodes(HttpStatusCode.RedirectKeepVerb);
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.RedirectKeepVerb;
    }

    /// <summary>
    /// Carries an arbitrary status in GenericErrorCode, for statuses that have no dedicated type.
    /// </summary>
    public class SelmerelApiGenericException : ApiExceptionBase
    {
        /// <summary>
        /// Only the three-argument constructor sets this; the message-only constructor leaves it at
        /// its default value of 0.
        /// </summary>
        readonly HttpStatusCode GenericErrorCode;
        public SelmerelApiGenericException(string message)
            : base(message)
        {
            
        }

        public SelmerelApiGenericException(string message, Exception innerException, HttpStatusCode code)
            : base(message, innerException)
        {
            this.GenericErrorCode = code;
        }

        /// <summary>
        /// ErrorCode reports 300 for every instance, whatever code was stored; the stored code
        /// appears only in MessageToRectifyError.
        /// </summary>
        public override HttpStatusCode ErrorCode => HttpStatusCode.Ambiguous;

        public override string MessageToRectifyError
        {
            // Formats the number followed by its description. For example, a stored 502 gives
            // "(502) " followed by the description EnumProcessor returns for BadGateway.
            // HttpErrorStatusMessage is not prefixed here.
            get => $"({(int)GenericErrorCode}) {EnumProcessor.GetDescription(typeof(HttpStatusCode), GenericErrorCode)}";
        }
    }
}
