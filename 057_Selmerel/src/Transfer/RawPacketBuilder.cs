/*
 * Renders a RestSharp request as readable HTTP-like text. It writes a request line with the
 * method, resource and query string, a Host line from the client's base URL, one line per header
 * parameter, and the first body parameter if there is one. Build appends to a StringBuilder owned
 * by the instance and never cleared, so a second call on the same builder repeats the output.
 */
using System.Linq;
using System.Text;
using RestSharp;
using Selmerel.Core;
using Parameter = RestSharp.Parameter;

namespace Selmerel.Transfer
{
    public class RawPacketBuilder : DisposableBase
    {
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
            var resourceWithParams = GetResourceWithParams();

            // For example, resource "items" with query parameter a=1 gives "/items?a=1" after the
            // uppercased method.
            StrBuilder.Append($"{Request.Method.GetDescription().ToUpper()} {resourceWithParams}");
            StrBuilder.AppendLine();

            // The whole base URL is written, not only its host name.
            StrBuilder.Append($"Host: {Client.Options.BaseUrl.ToString()}");

            // Headers keep the request's parameter order and are written as "Name : Value".
            Request.Parameters.Where(x => x.Type == ParameterType.HttpHeader)
                .ForEach(AddHeaders);

            WriteBody();
            return StrBuilder.ToString();
        }

        private void WriteBody()
        {
            // Only the first RequestBody parameter is written, on the line right after the last
            // header.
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
            StrBuilder.Append($"{field.Name} : {field.Value}");
        }

        private string GetResourceWithParams()
        {
            // The "/" and the "?" part are added even when the resource or the query string is
            // empty.
            return "/" + Request.Resource + GetQueryParamsStr();
        }

        /// <summary>
        /// Joins query (encoded or not) and GetOrPost parameters as "a=1&amp;b=2" without encoding; with
        /// none, the result is "?" plus whatever RemoveLastChar returns for an empty string.
        /// </summary>
        private string GetQueryParamsStr()
        {
            var queryParams = new StringBuilder();

            Request.Parameters
                .Where(x => x.Type == ParameterType.QueryString
                            || x.Type == ParameterType.GetOrPost)
                .ForEach(field =>
                {
                    queryParams.Append(field.Name);
                    queryParams.Append("=");
                    queryParams.Append($"{field.Value}");
                    queryParams.Append("&");
                });

            var parameters = queryParams.ToString();
            // Every pair, including the last, was followed by "&", and RemoveLastChar is applied
            // to that string.
            parameters = parameters.RemoveLastChar();

            return "?" + parameters;
        }
    }
}
