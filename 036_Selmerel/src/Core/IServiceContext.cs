using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// Per-request data for one incoming web service call, filled in before the request is handled.
    /// </summary>
    public interface IServiceContext
    {
        /// <summary>
        /// The client request data format as specificed by the client request
        /// Content-Type header. This value is part of the input request.
        /// </summary>
        string Accepts { get; set; }

        /// <summary>
        /// The client callback guid this request is associated with.
        /// </summary>
        Guid CallBackID { get; set; }

        /// <summary>
        /// The HTTP request id (same as the requestid in the log)
        /// </summary>
        long RequestId { get; set; }

        /// <summary>
        /// The url for request callbacks.
        /// </summary>
        string CallbackUrl { get; set; }

        /// <summary>
        /// Request Content-Type 
        /// </summary>
        string RequestContentType { get; set; }

        /// <summary>
        /// The HTTP verb of the request. POST, GET
        /// </summary>
        string Method { get; set; }

        /// <summary>
        /// Raw request body as received, kept as a string.
        /// </summary>
        string RequestData { get; set; }

        /// <summary>
        /// The Resource that was matched for this request. Matched from the route
        /// </summary>
        string Resource { get; set; }

        /// <summary>
        /// Url as called by client without the query string
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// Url string optionally passed in
        /// </summary>
        string QueryString { get; set; }

        /// <summary>
        /// A list of pairs rather than a dictionary, so repeated keys and their order are kept.
        /// </summary>
        List<(string Key, string Value)> UrlParameters { get; set; }

        /// <summary>
        /// Returns a dictionary, so each key maps to a single value; repeated query keys cannot all
        /// survive here.
        /// </summary>
        Dictionary<string, string> GetQueryParameters();

        /// <summary>
        /// Optionally set username for authentication tracking
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Time the request started
        /// </summary>
        DateTime Time { get; set; }

        /// <summary>
        /// Client's Ip Address
        /// </summary>
        string IPAddress { get; set; }

        /// <summary>
        /// HTTP Headers in key,value format as a string
        /// </summary>
        List<(string Key, string Value)> RequestHeaders { get; set; }

        /// <summary>
        /// Application name associated with the request.
        /// </summary>
        string ApplicationName { get; set; }
    }
}
