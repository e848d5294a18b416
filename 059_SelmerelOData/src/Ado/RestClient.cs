/*
 * Provides the REST client used for OData metadata requests and turns failed HTTP responses into
 * ServiceException. RestClientOData asks the server whether metadata cached at a given timestamp
 * is stale. RestClientHelpersOData parses error bodies as XML, JSON or plain text into the error
 * type, and then into ErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Sdk;
using Selmerel.DataContracts;

namespace Selmerel.OData.Ado
{
    internal class RestClientOData : RestClientBase
    {
        public RestClientOData(string serverUri, string serviceUri, int timeout, HttpHeaderTypes headerTypes, OAuthTokenParam authenticationInfo = null) : base(serverUri, serviceUri, timeout, headerTypes)
        {
            Helpers = new RestClientHelpersOData(serverUri, serviceUri, timeout,  Client);
            AuthenticationInfo = authenticationInfo;
        }

        public bool GetCacheStale(DateTime timestamp)
        {
            var queryParams = new Dictionary<string, object> { { "timeStamp", timestamp } };
            try
            {
                // Tokens and the authenticator are set up before each staleness request, and the
                // timestamp travels as the timeStamp query parameter.
                SetTokens();
                AddAuthenticator();
                var uri = UriTemplates.BuildUri("IsMetadataCacheStale");
                return Helpers.Get<bool>(uri, queryParams);
            }
            catch(Exception e)
            {
                // Any failure is rethrown as the result of FindFirstNonWrapper on the caught
                // exception; ODataConnection treats every exception from here as stale.
                throw e.FindFirstNonWrapper();
            }
        }
    }

    internal class RestClientHelpersOData : RestClientHelpers
    {
        public RestClientHelpersOData(string serviceUri, string baseUri, int timeout, HttpClient client) : base(serviceUri, baseUri, timeout, client)
        {            
        }
        
        protected override async Task<Exception> CreateException(HttpResponseMessage response)
        {
            var content = await ReadContentAsStringAsync(response);
            error error;
            // Chooses the parser by the response media type; anything unmatched keeps the raw
            // body, or the reason phrase when the body is blank.
            switch(response.Content.Headers.ContentType?.MediaType)
            {
                case "text/xml;charset=utf-8":
                    error = Deserialize(content);
                    break;
                case "application/json":
                    // JSON errors are expected inside an outer object whose error property holds
                    // the payload.
                    error = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorContainer>(content)?.error;
                    break;
                default:
                    error = new error { message = string.IsNullOrWhiteSpace(content) ? response.ReasonPhrase : content };
                    break;
            }
            // A null parse result still yields an ErrorInfo holding the body or the reason phrase,
            // and the HTTP status is passed on as an int.
            var errorInfo = error?.BuildErrorInfo() ?? new ErrorInfo()
            {
                Message = string.IsNullOrWhiteSpace(content) ? response.ReasonPhrase : content,
            };
            return new ServiceException(errorInfo)
            {
                ResponseCode = (int)response.StatusCode 
            };
        }
        
        private error Deserialize(string xml)
        {
            // For example, "</ m:message>" becomes "</m:message>" before parsing.
            xml = xml.Replace("</ ", "</"); // Invalid tag ending in service's error response
            var xmlReaderSettings = new System.Xml.XmlReaderSettings
                {
                    IgnoreProcessingInstructions = true,
                    ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None,
                    CheckCharacters = false,
                    IgnoreWhitespace = true
                };

            using(var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), xmlReaderSettings))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(error), "http://docs.oasis-open.org/odata/ns/metadata");
                return (error)serializer.Deserialize(reader);
            }
        }
    }

    public class ErrorContainer
    {
        public error error { get; set; }
    }
}
