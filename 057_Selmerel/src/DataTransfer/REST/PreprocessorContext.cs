/*
 * Holds per-request preprocessing state and renders an outgoing RestSharp request as readable raw
 * text. PreprocessorContext carries the host and a route prefix, which decides the plot and async
 * flags. Its endpoint request is set later through SetEndpointRequest, and the context is
 * context-less until then. RawPacketBuilder writes into one StringBuilder in a fixed order: the
 * request line, a Host line, one line per header and then the body.
 */
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using RestSharp;
using Parameter = RestSharp.Parameter;

namespace Selmerel.DataTransfer.REST
{
    public class PreprocessorContext
    {
        public PreprocessorContext(IServerComponentHost host, string prefix)
        {
            Prefix = prefix;
            Host = host;
        }
        public IServerComponentHost Host { get; }
        public EndpointRequest EndpointRequest { get; private set; }
        
        /// <summary>
        /// Exact, case-sensitive comparison of the whole prefix.
        /// </summary>
        public bool IsPlotRequest => Prefix == "/api/plots";
        
        public string Prefix { get; }
        
        public long JobId { get; set; }
        
        public string FilePath { get; set; }
        
        public bool IsNoAuth { get; set; }
        
        public bool IsAsyncRequest => Prefix == "/api/publishingAsync";

        public void SetEndpointRequest(EndpointRequest epRequest)
        {
            EndpointRequest = epRequest;
        }

        /// <summary>
        /// Stays true until SetEndpointRequest is given a non-null request.
        /// </summary>
        public bool IsContextLess => EndpointRequest == null;

        /// <summary>
        /// Call only after SetEndpointRequest, because EndpointRequest is dereferenced directly. A
        /// missing "Hide" header gives false. A present value goes through Convert.ToBoolean, which
        /// throws if the value cannot be converted.
        /// </summary>
        public bool HideLog()
        {
            var hideHeader = EndpointRequest.RequestHeaders?.FirstOrDefault(x => x.Name == "Hide");
            return hideHeader is not null && System.Convert.ToBoolean(hideHeader.Value);
        }
    }

    public class RawPacketBuilder : DisposableBase
    {
        /// <summary>
        /// Never cleared, so calling Build a second time appends a second copy of the request text.
        /// </summary>
        private readonly StringBuilder StrBuilder;
        private readonly RestClient Client;
        private readonly RestRequest Request;

        public RawPacketBuilder(RestClient client, RestRequest restRequest)
        {
            Client = client;
            Request = restRequest;
            StrBuilder = new StringBuilder();
        }
        
        internal string Build()
        {
            var path = GetResourceWithParams();

            // The first line is the method description in upper case, then a space and the path
            // with its query string, e.g. ending in "/items?page=2".
            StrBuilder.Append($"{Request.Method.GetDescription().ToUpper()} {path}");
            StrBuilder.AppendLine();
            StrBuilder.Append($"Host: {Client.Options.BaseUrl.ToString()}");
            // Each header is written on its own line as "Name : Value".
            Request.Parameters.Where(x=>x.Type == ParameterType.HttpHeader).ForEach(AddHeaders);
            WriteBody();
            
            return StrBuilder.ToString();
        }

        private void WriteBody()
        {
            // Only the first RequestBody parameter is written, on the line after the headers.
            var body = Request.Parameters.FirstOrDefault(x => x.Type == ParameterType.RequestBody);
            if (body is null)
            {
                return;
            }
            
            StrBuilder.AppendLine();
            StrBuilder.Append(body.Value);
        }

        private void AddHeaders(Parameter field)
        {
            StrBuilder.AppendLine();
            StrBuilder.Append($"{field.Name} : {@field.Value}");
        }

        private string GetResourceWithParams()
        {
            // The resource is prefixed with a slash, so "items" becomes "/items".
            var resource = '/' + Request.Resource;
            return resource + GetQueryParamsStr();
        }

        /// <summary>
        /// Query string (encoded or not) and GetOrPost parameters are joined as name=value pairs, e.g.
        /// "?a=1&amp;b=2".
        /// </summary>
        private string GetQueryParamsStr()
        {
            var queryParams = new StringBuilder();
            
            Request.Parameters.Where(x => x.Type == ParameterType.QueryString
                                          || x.Type == ParameterType.GetOrPost
            ).ForEach(field =>
            {
                queryParams.Append(field.Name);
                queryParams.Append("=");
                queryParams.Append($"{field.Value}");
                queryParams.Append("&");
            });
            
            var str = queryParams.ToString();
            // Every pair is followed by "&", so the last character is dropped before "?" is
            // prepended.
            str = str.RemoveLastChar();
            return "?" + str;
        }
    }
}
