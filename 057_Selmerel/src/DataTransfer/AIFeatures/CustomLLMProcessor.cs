/*
 * Sends a prompt to a fixed HTTP endpoint as a JSON POST and returns the raw response body as a
 * string. The prompt and the inference properties given at construction are wrapped in an
 * LLMResponseRequest and serialized with Json.NET. The request is posted through an HttpClient
 * owned by the instance, and the body is read as text only after a success status check.
 */
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.AIFeatures
{
    internal class CustomLLMProcessor : AiProcessor
    {
        private readonly HttpClient _httpClient;
        private LLMInferenceProperties llmInferenceProperties;

        public CustomLLMProcessor(LLMInferenceProperties properties)
        {
            llmInferenceProperties = properties;
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// Only the first tuple element is sent, and the second element and the options are
        /// ignored. The call cannot be cancelled because CancellationToken.None is passed.
        /// </summary>
        public async Task<string> GetResult((string, string) parameterizedPrompt,AiRequestOptions? options = null)
        {
           var response= await GetResultFromAPI(parameterizedPrompt.Item1, CancellationToken.None);
           return response;
        }

        public override async Task<string> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions? options = null)
        {
            HttpRequestMessage requestMessage = CreateHttpRequest(prompt);
            // A null token falls back to CancellationToken.None, so the request then runs until
            // the HttpClient finishes or reaches its timeout.
            HttpResponseMessage response = await SendRequestAsync(requestMessage,token ?? CancellationToken.None);
            return await ProcessResponse(response);
        }

        private HttpRequestMessage CreateHttpRequest(string prompt)
        {
            var requestBody = CreateRequestBody(prompt);
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, GetEndpointUrl())
            {
                Content = new StringContent(JsonConvert.SerializeObject(requestBody), Encoding.UTF8, "application/json")
            };
            return requestMessage;
        }

        private object CreateRequestBody(string prompt)
        {
            var requestBody = new LLMResponseRequest(prompt, llmInferenceProperties);
            return requestBody;
        }
        private string GetEndpointUrl() => "http://203.0.113.10:1005";

        private async Task<HttpResponseMessage> SendRequestAsync(HttpRequestMessage requestMessage, CancellationToken token)
        {
            return await _httpClient.SendAsync(requestMessage, token);
        }

        private async Task<string> ProcessResponse(HttpResponseMessage response)
        {
            // A non-2xx status throws HttpRequestException here, so callers never receive an error
            // body as a result string.
            response.EnsureSuccessStatusCode();
            return await ReadResponseContent(response);
        }

        private async Task<string> ReadResponseContent(HttpResponseMessage response)
        {
            return await response.Content.ReadAsStringAsync();
        }
    }
}
