/*
 * Abstract base for request builders. Subclasses build the HttpRequestMessage, and these helpers
 * fill a body template, copy extra headers and merge query parameters.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public abstract class BaseLLMRequestBuilder : IRequestBuilder
    {
        public abstract HttpRequestMessage CreateHttpRequest(string prompt, AiProcessorContext context);

        protected string BuildRequestBody(string template, Dictionary<string, object> parameters)
        {
            var requestBody = template;
            foreach (var (key, value) in parameters)
            {
                // Replaces each {{key}} placeholder: template {"model":"{{model}}"} with model=x
                // gives {"model":"x"}. A null value removes the placeholder.
                requestBody = requestBody.Replace($"{{{{{key}}}}}", value?.ToString());
            }
            return requestBody;
        }

        protected void AddAdditionalHeaders(HttpRequestMessage request, Selmerel.DataContracts.LLMTemplateAdditionalLLMConfiguration additionalConfig)
        {
            foreach (var (key, value) in additionalConfig.GetKeyValuePairs())
            {
                // Headers.Add throws for names that belong on content, such as Content-Type.
                request.Headers.Add(key, value);
            }
        }

        protected void AddQueryParameters(UriBuilder uriBuilder, Dictionary<string, string> queryParams)
        {
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            foreach (var (key, value) in queryParams)
            {
                // Assigning by key overwrites a value already in the URI instead of adding a
                // duplicate.
                query[key] = value;
            }
            uriBuilder.Query = query.ToString();
        }
    }
}
