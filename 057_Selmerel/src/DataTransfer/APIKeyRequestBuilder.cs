/*
 * Builds a POST request to the context's BaseUrl with a fixed UTF-8 "application/json" string
 * body, as a concrete builder over BaseLLMRequestBuilder.
 */
using System.Net.Http;
using System.Text;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public class ApiKeyRequestBuilder : BaseLLMRequestBuilder
    {
        public override HttpRequestMessage CreateHttpRequest(string prompt, AiProcessorContext context)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, context.BaseUrl)
            {
                Content = new StringContent("requestBody", Encoding.UTF8, "application/json")
            };

            return request;
        }
    }
}
