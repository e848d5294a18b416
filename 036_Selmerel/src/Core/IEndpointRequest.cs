/*
 * Carries one incoming endpoint call. It holds the method, URL, path, query and resource, the body
 * and its content type and length, and the headers. It also holds caller and local network
 * addresses and ports, scheme and protocol, the user, the time, and callback and async details.
 * Every member can be both read and written, so the request can be filled in step by step. It
 * extends the shared request base from the data contracts.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    public interface IEndpointRequest : Selmerel.DataContracts.IRequestBase
    {
        string Accept { get; set; }
        Guid CallBackID { get; set; }
        string CallbackUrl { get; set; }
        string RequestContentType { get; set; }
        string Method { get; set; }
        string RequestData { get; set; }
        string Resource { get; set; }
        string Url { get; set; }
        string QueryString { get; set; }
        string UserName { get; set; }
        DateTime Time { get; set; }
        string IPAddress { get; set; }
        string ApplicationName { get; set; }
        string LocalIPAddress { get; set; }
        int LocalPort { get; set; } 
        int RemotePort { get; set; }
        string Protocol { get; set; }
        string Scheme { get; set; }
        string Connection { get; set; }
        bool IsHttps { get; set; }
        long ContentLength { get; set; }
        User CurrentUser { get; set; }
        QueryParameters QueryParams { get; set; }
        /// <summary>
        /// Name-value lists rather than dictionaries, so the same name may appear more than once.
        /// </summary>
        List<NameValue> UrlParameters { get; set; }
        List<NameValue> RequestHeaders { get; set; }
        Guid PageId { get; set; }
        bool IsAsync { get; set; }
        string ServiceName { get; set; }
        string Path { get; set; }
    }
}
