using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts.Rest_Api
{
    /// <summary>
    /// The stored outcome of an endpoint request that ran as a queued (async) job or on an agent:
    /// the HTTP status, content, content type and response headers, kept until the caller fetches it.
    /// </summary>
    [Serializable]
    public class AsyncEndpointResult
    {
        public AsyncEndpointResult()
        {
        }

        /// <summary>
        /// Takes the status, content and headers of a finished endpoint response, the way the
        /// synchronous response is written: an error first, then a non-OK status without a body,
        /// then missing data (404), then the empty-response marker, then the ResponseInfo output.
        /// </summary>
        public AsyncEndpointResult(EndpointResponse response)
        {
            StatusCode = (int)response.StatusCode;

            if (response.ErrorInfo != null)
            {
                ContentType = "application/text";
                Content = response.ErrorInfo.GetErrorInfoDetails();
                return;
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                return;
            }

            var output = response.Data;

            if (output == null)
            {
                StatusCode = (int)HttpStatusCode.NotFound;
                ContentType = "application/text";
                Content = Messages.ProvideValidInput.Text;
                return;
            }

            if (output.Meta.Name == "EmptyResponseInfo")
            {
                ContentType = "application/text";
                StatusCode = (int)GetStatusCode(output);
                Content = (string)output.GetValue("CustomMessage") ?? Messages.ProvideValidInput.Text;
                return;
            }

            var responseInfo = GetReferenced(output, "ResponseInfo");

            if (responseInfo != null)
            {
                StatusCode = (int)GetStatusCode(responseInfo);
                var contentType = (string)responseInfo.GetValue("ContentType");
                ContentType = string.IsNullOrWhiteSpace(contentType) ? "application/json" : contentType;
                Content = (string)responseInfo.GetValue("Content");
            }

            var headers = GetReferenced(output, "Headers");

            if (headers != null)
            {
                Headers = headers.Meta.Elements.OfType<MetaElement>()
                    .Select(element => new NameValue(element.Name, headers.GetValueSafe(element.Name)?.ToString()))
                    .ToList();
            }
        }

        /// <summary>
        /// The id of the request this result answers.
        /// </summary>
        public Guid Id { get; set; }

        public int StatusCode { get; set; } = (int)HttpStatusCode.OK;

        public string Content { get; set; }

        public string ContentType { get; set; }

        public List<NameValue> Headers { get; set; } = new List<NameValue>();

        /// <summary>
        /// Marks the result failed with the error (400 for a file system error, the error code of an
        /// API error, else 500).
        /// </summary>
        public void SetException(Exception ex)
        {
            StatusCode = ex is Core.Files.FSException ? 400 : ex is ApiExceptionBase apiEx ? (int)apiEx.ErrorCode : 500;
            ContentType = "application/text";
            Content = ex.GetErrorDetail();
        }

        private static IDataObject GetReferenced(IDataObject output, string name)
        {
            var index = output.Meta.GetReferencedIndex(name);

            if (index < 0 || output.IsReferencedNull(index))
            {
                return null;
            }

            return output.GetReferenced(index);
        }

        private static HttpStatusCode GetStatusCode(IDataObject responseInfo)
        {
            var statusCodeValue = responseInfo.GetValue("HttpStatusCode");

            switch (statusCodeValue)
            {
                case HttpStatusCode statusCode:
                    return statusCode;
                case not null when int.TryParse(statusCodeValue.ToString(), out var value):
                    return (HttpStatusCode)value;
                default:
                    return HttpStatusCode.OK;
            }
        }
    }
}
