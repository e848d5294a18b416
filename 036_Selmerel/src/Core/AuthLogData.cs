using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Selmerel.Core
{
    /// <summary>
    /// Marked serializable so the captured request, response and headers can be stored with the
    /// log.
    /// </summary>
    [Serializable]

    public class AuthLogData
    {
        /// <summary>
        /// Stores a serialized snapshot of the actual HTTP request sent to the server.
        /// </summary>
        public byte[] HttpRequestBytes { get; set; }

        /// <summary>
        /// Stores a serialized snapshot of the HTTP response received from the server.
        /// </summary>
        public byte[] HttpResponseBytes { get; set; }

        /// <summary>
        /// Stores all headers from the HTTP request, excluding the request body. 
        /// </summary>
        public List<KeyValuePair<string, IEnumerable<string>>> RequestHeaders { get; set; }

        /// <summary>
        /// Stores all headers from the HTTP response, excluding the response content. 
        /// </summary>
        public List<KeyValuePair<string, IEnumerable<string>>> ResponseHeaders { get; set; }

        /// <summary>
        /// Initializes a new instance of the AuthLogData class, setting up properties (RequestHeaders and ResponseHeaders)
        /// to store HTTP headers for both authentication requests and responses.
        /// </summary>
        public AuthLogData()
        {
            // Both lists start empty so SetHeaders can append without null checks.
            RequestHeaders = new List<KeyValuePair<string, IEnumerable<string>>>();
            ResponseHeaders = new List<KeyValuePair<string, IEnumerable<string>>>();
        }

        /// <summary>
        /// Extracts and records HTTP headers from both the request and the response.
        /// </summary>
        /// <param name="tokenResponse">The HTTP response message containing headers and related request information.</param>
        public void SetHeaders(HttpResponseMessage tokenResponse)
        {
            // The request headers come from the response's RequestMessage, so the response must
            // still carry its originating request.
            SetResponseHeaders(tokenResponse);
            SetRequestHeaders(tokenResponse.RequestMessage);
        }

        private void SetResponseHeaders(HttpResponseMessage response)
        {
            // Only headers on the message itself are copied; content headers such as Content-Type
            // live on Content and are not recorded.
            foreach (var header in response.Headers)
            {
                // Appends rather than replaces, so calling SetHeaders twice duplicates entries.
                ResponseHeaders.Add(new KeyValuePair<string, IEnumerable<string>>(header.Key, header.Value));
            }
        }

        private void SetRequestHeaders(HttpRequestMessage request)
        {
            foreach (var header in request.Headers)
            {
                RequestHeaders.Add(new KeyValuePair<string, IEnumerable<string>>(header.Key, header.Value));
            }
        }
    }

}
