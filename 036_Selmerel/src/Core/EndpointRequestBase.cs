/*
 * Carries the details of one incoming endpoint request: HTTP method, URL parts, headers, body as
 * text or bytes, caller identity and connection data, and callback information for asynchronous
 * handling. Most string properties start as null despite the null-forgiving initializers, so
 * consumers must check them. GetParamsKey builds a key from the parsed query parameters.
 */
using Selmerel.DataContracts;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public class EndpointRequestBase : IEndpointRequest, IRequestBase
    {
        public long JobQueueItemId { get; set; }
        
        public string Accept { get; set; } = null!;

        public Guid CallBackID { get; set; }
        
        public string CallbackUrl { get; set; }
        
        public string RequestContentType { get; set; } = null!;
        
        public string Method { get; set; } = null!;
        
        public string RequestData { get; set; } = null!;

        public byte[] RequestDataBytes { get; set; } = null!;
        
        public string Resource { get; set; } = null!;
        
        public string Url { get; set; } = null!;

        public string QueryString { get; set; } = null!;

        public EndpointRequestBase()
        {
        }

        public string UserName { get; set; } = null!;
        
        /// <summary>
        /// Time starts at DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime Time { get; set; } = DateTime.MinValue;
        
        public string IPAddress { get; set; } = null!;

        public string ApplicationName { get; set; } = null!;

        public string LocalIPAddress { get; set; } = null!;
        
        public int LocalPort { get; set; }
        
        public int RemotePort { get; set; }

        public string Protocol { get; set; } = null!;

        public string Scheme { get; set; } = null!;

        public string Connection { get; set; } = null!;

        public bool IsHttps { get; set; }

        public long ContentLength { get; set; }

        public User CurrentUser { get; set; } = null!;

        /// <summary>
        /// QueryParams is skipped by XML serialization, so a request rebuilt from XML has
        /// QueryParams null. GetParamsKey then returns an empty string.
        /// </summary>
        [XmlIgnore]
        public QueryParameters QueryParams { get; set; } = null!;

        /// <summary>
        /// Each instance gets a fresh RequestId when it is constructed, unless one is assigned
        /// afterwards.
        /// </summary>
        public Guid RequestId { get; set; } = Guid.NewGuid();

        public List<NameValue> UrlParameters { get; set; } = [];

        public List<NameValue> RequestHeaders { get; set; } = [];

        public Guid PageId { get; set; }

        public bool IsAsync { get; set; }

        public string ServiceName { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Returns the query parameters as a string without the cursor, so two requests that differ
        /// only in cursor give the same key. Returns an empty string when QueryParams is null or
        /// has no entries.
        /// </summary>
        public string GetParamsKey()
        {
            if (QueryParams is not null && QueryParams.Count > 0)
            {
                return QueryParams.GetStringWithoutCursor();
            }
            return string.Empty;
        }

        public string HostName { get; set; }

        public string CompleteEndPointUrl { get; set; }
    }
}
