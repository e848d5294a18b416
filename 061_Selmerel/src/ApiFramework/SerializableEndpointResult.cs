/*
 * A flat, serializable copy of an EndpointResult, with plain properties for serializers and an
 * ignored EndpointResult property that converts in both directions.
 */
using Selmerel.ApiFramework.Services;
using System.Text.Json.Serialization;

namespace Selmerel.ApiFramework
{
    [Serializable]
    public class SerializableEndpointResult
    {
        public string Content { get; set; }

        public string ContentType { get; set; }

        public int StatusCode { get; set; }

        public string Error { get; set; }

        public int ContentLength { get; set; }

        /// <summary>
        /// Starts empty and is not carried by the EndpointResult conversion in either direction.
        /// </summary>
        public List<KeyValuePair<string, string>> Headers { get; set; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The getter builds a new EndpointResult on each read. The setter keeps the current
        /// StatusCode when the incoming one is null; for example, 200 stays 200 if value.StatusCode
        /// is null.
        /// </summary>
        [JsonIgnore]
        public EndpointResult EndpointResult
        {
            get
            {
                return new EndpointResult()
                {
                    Content = Content,
                    ContentType = ContentType,
                    StatusCode = StatusCode,
                    Error = Error,
                    ContentLength = ContentLength
                };
            }
            set
            {
                Content = value.Content;
                ContentType = value.ContentType;
                StatusCode = value.StatusCode ?? StatusCode;
                Error = value.Error;
                ContentLength = value.ContentLength;
            }
        }

    }
}
