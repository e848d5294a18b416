using System;
using System.Net;

namespace Selmerel.Core
{
    /// <summary>
    /// The outcome of an endpoint request: the HTTP status, the data to return and, when the
    /// request failed, the error.
    /// </summary>
    [Serializable]
    public class EndpointResponse
    {
        public EndpointResponse()
        {
        }

        public EndpointResponse(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        public EndpointResponse(HttpStatusCode statusCode, ErrorInfo errorInfo)
        {
            StatusCode = statusCode;
            ErrorInfo = errorInfo;
        }

        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;

        public ErrorInfo ErrorInfo { get; set; }

        /// <summary>
        /// The record returned to the caller; null when there is none.
        /// </summary>
        public IDataObject Data { get; set; }

        public bool ProcessedSuccessfully { get; set; }

        /// <summary>
        /// Marks the response failed with the error; the status is the one the error carries
        /// (500 unless an API error set another).
        /// </summary>
        public void SetException(ErrorInfo errorInfo)
        {
            ErrorInfo = errorInfo;
            StatusCode = (HttpStatusCode)(errorInfo?.StatusCode ?? (int)HttpStatusCode.InternalServerError);
            ProcessedSuccessfully = false;
        }

        /// <summary>
        /// True while no error is set, so the next step of the request may run.
        /// </summary>
        public bool CanProcessNext()
        {
            return ErrorInfo == null;
        }
    }
}
