/*
 * Implements the embedding contract against the OpenAI HTTP API and blocks on each asynchronous
 * call. The bearer token and model name come from VectorEmbdInfo on every request.
 * GetEmbeddingsFromApi posts the text and returns the first embedding as a comma-separated string.
 * It throws with the API's error message on a failed status. TestConnection probes the models
 * endpoint the same way.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Selmerel.VectorDb.Embedding
{
    public class OpenAiEmbedding : IVectorEmbedding
    {
        /// <summary>
        /// Read on every request rather than cached, so replacing it changes the token and model
        /// used by later calls.
        /// </summary>
        public VectorEmbeddingInfo VectorEmbdInfo { get; set; }
        private const string EmbeddingsUrl = "https://api.openai.com/v1/embeddings";

        private const string EmbeddingModelsUrl = "https://api.openai.com/v1/models";

        public OpenAiEmbedding(VectorEmbeddingInfo vectorInfo)
        {
            VectorEmbdInfo = vectorInfo;
        }

        public string GetEmbeddingsFromApi(string textData)
        {
            HttpResponseMessage response;

            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", VectorEmbdInfo.EmbeddingAuthentication.AccessToken);
                var postData = new { model = VectorEmbdInfo.EmbeddingModelName, input = textData };
                var content = new StringContent(JsonConvert.SerializeObject(postData), Encoding.UTF8, "application/json");
                // PostAsync with default options buffers the whole body, so the response can still
                // be read after the client is disposed.
                response = httpClient.PostAsync(EmbeddingsUrl, content).GetAwaiter().GetResult();
            }
            return ExtractEmbeddingFromResponseObject(response);
        }

        private string ExtractEmbeddingFromResponseObject(HttpResponseMessage response)
        {
            var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // The body is parsed before the status check so that a failure can surface the API's
            // own error.message text.
            dynamic result = JsonConvert.DeserializeObject(content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(result.error.message.ToString());
            }
            // Only the first entry under data is used; a missing body or data array yields an
            // empty string below.
            var list = JsonConvert.DeserializeObject<EmbeddingModel>(content)?.Data?.First()?.Embedding;

            if (list == null)
            {
                return string.Empty;
            }
            else
            {
                // Invariant culture keeps a dot decimal separator whatever the thread culture, so
                // values 0.5 and -1.25 become "0.5, -1.25".
                return string.Join(", ", list.Select(x => Convert.ToString(x, CultureInfo.InvariantCulture)));
            }
        }

        public IEnumerable<string> GetEmbeddingModels()
        {
            // Fixed one-item list; no request is made.
            return new List<string> { "text-embedding-ada-002" };
        }

        public bool TestConnection()
        {
            string url = EmbeddingModelsUrl;
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", VectorEmbdInfo.EmbeddingAuthentication.AccessToken);
            var response = httpClient.GetAsync(url).GetAwaiter().GetResult();
            // Any 2xx status counts as connected; otherwise the error.message from the JSON body
            // is thrown.
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                var failureMessage = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                throw new Exception((string)failureMessage["error"]["message"]);
            }
        }
    }
}
