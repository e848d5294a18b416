/*
 * Calls a configurable HTTP text-generation service described by an AiProcessorContext. The
 * request body is a serialized dictionary of prompt, temperature and model plus any extra
 * configured pairs. It is posted to the context's base URL and given credentials according to the
 * context's auth scheme before it is sent. The response must have a success status, and its body
 * is read as text and handed to ExtractGeneratedText.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Selmerel.Core;
using Selmerel.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class DynamicLLMProcessor : AiProcessor
    {
        private readonly HttpClient _httpClient;
        private readonly AiProcessorContext _context;

        public DynamicLLMProcessor(AiProcessorContext context)
        {
            _httpClient = new HttpClient();
            _context = context;
        }

        /// <summary>
        /// Only the first tuple element is sent, the second element and the options are unused, and
        /// CancellationToken.None is passed.
        /// </summary>
        public async Task<string> GetResult((string, string) parameterizedPrompt, AiRequestOptions? options = null)
        {
            var response = await GetResultFromAPI(parameterizedPrompt.Item1, CancellationToken.None);
            return response;
        }

        public override async Task<string> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions? options = null)
        {
            var requestMessage = CreateHttpRequest(prompt);
            var response = await _httpClient.SendAsync(requestMessage, token ?? CancellationToken.None);
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            return ExtractGeneratedText(responseContent);
        }

        private HttpRequestMessage CreateHttpRequest(string prompt)
        {
            var requestBody = BuildRequestBody(prompt);
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, _context.BaseUrl)
            {
                Content = new StringContent(requestBody, Encoding.UTF8, "application/json")
            };

            AddHeaders(requestMessage);
            return requestMessage;
        }

        private string BuildRequestBody(string prompt)
        {
            // The model field is filled from the properties' Endpoint value.
            var requestBody = new Dictionary<string, object>
            {
                {"prompt", prompt},
                {"temperature", _context.Properties.Temperature},
                {"model", _context.Properties.Endpoint}
            };

            // Extra pairs are assigned through the indexer, so they override defaults with the
            // same key. For example, an additional temperature of 0.2 replaces the context's
            // temperature, and an additional model entry replaces the Endpoint value.
            foreach (var kvp in _context.AdditionalConfig.GetKeyValuePairs())
            {
                requestBody[kvp.Key] = kvp.Value;
            }

            return JsonConvert.SerializeObject(requestBody);
        }

        private void AddHeaders(HttpRequestMessage request)
        {
            switch (_context.AuthInfo.ApiSecuritySchemeType)
            {
                case ApiSecuritySchemeType.ApiKey:
                    // For API keys, the Key value names either the header or the query parameter
                    // that carries the key value.
                    if (_context.AuthInfo.ApiKeyLocation == ApiKeyLocationType.Header)
                    {
                        request.Headers.Add(_context.AuthInfo.Key, _context.AuthInfo.ApiKeyValue.Value);
                    }
                    else if (_context.AuthInfo.ApiKeyLocation == ApiKeyLocationType.Query)
                    {
                        // The URI is rebuilt from BaseUrl, keeping existing query parameters and
                        // adding or replacing the key's parameter, and then overwrites the
                        // RequestUri set when the message was created. For example, a base URL
                        // with ?v=1 and key k gives ?v=1&k= followed by the key value.
                        var uriBuilder = new UriBuilder(_context.BaseUrl);
                        var query = HttpUtility.ParseQueryString(uriBuilder.Query);
                        query[_context.AuthInfo.Key] = _context.AuthInfo.ApiKeyValue.Value;
                        uriBuilder.Query = query.ToString();
                        request.RequestUri = uriBuilder.Uri;
                    }

                    break;

                case ApiSecuritySchemeType.Http:
                    // The Http scheme is sent as a Bearer token, and any other scheme type adds no
                    // credentials.
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _context.AuthInfo.ApiKeyValue.Value);
                    break;
            }
        }

        private string ExtractGeneratedText(string responseContent)
        {
            var additionalConfig = _context.AdditionalConfig;

            var jObject = JObject.Parse(responseContent);
            return string.Empty;
        }

        private string ReplacePlaceholders(string template, Dictionary<string, object> parameters)
        {
            foreach (var kvp in parameters)
            {
                template = template.Replace($"{{{{{kvp.Key}}}}}", kvp.Value.ToString());
            }

            return template;
        }
    }
}
