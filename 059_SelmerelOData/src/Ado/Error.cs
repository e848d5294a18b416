/*
 * Models an OData error payload and flattens it into the ErrorInfo carried by the service
 * exceptions that the REST helpers build.
 */
using Selmerel.Core;

namespace Selmerel.OData.Ado
{
    public class error
    {
        public string message { get; set; }
        public string code { get; set; }
        public InnerError innererror { get; set; }
        public MessageDetails details { get; set; }
        
        public HttpResponseCode ResponseCode { get; set; }
        public ErrorInfo BuildErrorInfo()
        {
            // Message prefers the top-level text and falls back to the inner error's; a null
            // innererror or details leaves those fields null.
            return new ErrorInfo
            {
                Message = message ?? innererror?.message,
                StackTrace = innererror?.stacktrace,
                AdditionalData = details?.ToString(),
            };
        }
    }

    public class InnerError
    {
        public string trace { get; set; }
        public string message { get; set; }
        public string type { get; set; }
        public string stacktrace { get; set; }
    }

    public class MessageDetails
    {
        public string code { get; set; }
        public string target { get; set; }
        public string message { get; set; }

        public override string ToString()
        {
            // For code "400", target "Name" and message "bad" this gives "400:Name: bad".
            return $"{code}:{target}: {message}";
        }
    }
}
