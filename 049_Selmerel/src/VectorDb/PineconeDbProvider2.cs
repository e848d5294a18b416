/*
 * Talks to Pinecone's REST API through one HttpClient that sends the api-key header, blocking on
 * every async call. Index management (list, describe, create, delete) goes to controller URLs
 * built by GetIndexUrl from the environment and an index name. Vector upsert goes to writeUrl,
 * while delete and query go to _connectInfo.BaseUrl; both come from the host reported when the
 * configured index is described. The constructor describes that index first, which sets both
 * hosts. Failed responses become exceptions carrying the response body and are handed to
 * RaiseUnhandledException; if that returns, methods with results fall back to false, empty or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.VectorDb
{
    public class PineconeDbProvider2 : Processor, IVectorDbProvider2
    {
        /// <summary>
        /// The placeholders are filled with the environment, the fixed "databases" segment and the
        /// index name, in that order; an empty index name leaves a trailing slash that GetIndexUrl
        /// deals with.
        /// </summary>
        private const string ApiBaseUrl = "https://controller.{0}.pinecone.io/{1}/{2}";
        private readonly HttpClient _client;
        private readonly string _environment;
        private readonly string _index;
        private readonly RestApiConnectInfo _connectInfo;
        /// <summary>
        /// Upsert host, set once in the constructor; unlike _connectInfo.BaseUrl,
        /// SetIndexProperties does not refresh it.
        /// </summary>
        private string writeUrl;

        public PineconeDbProvider2(RestApiConnectInfo vectorDbInfo, VectorDbOptions options)
        {
            _connectInfo = vectorDbInfo;

            _client = new HttpClient();
            // Every request from this provider carries the access token in this header, read once
            // here.
            _client.DefaultRequestHeaders.Add("api-key", _connectInfo.AuthenticationInfo.Token.AccessToken.Value);

            _environment = options.Environment;
            _index = options.IndexName;
            GetIndexUrl(_index);

            // This must come after _environment and _index are set, because GetIndexUrl needs the
            // environment and describing _index also sets _connectInfo.BaseUrl to the index host.
            // If describing fails, writeUrl takes the SiteUrl of a new VectorDbIndex.
            var response  = DescribeIndex(_index);
            writeUrl = response.SiteUrl;
        }

        /// <summary>
        /// A successful GET on the index collection URL counts as connected. Any other status
        /// becomes an exception with the body, and false is returned if RaiseUnhandledException
        /// returns.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                var url = GetIndexUrl(string.Empty);
                var response = _client.GetAsync(url).GetAwaiter().GetResult();

                if (response.IsSuccessStatusCode)
                    return true;
                throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            return false;
        }

        public IEnumerable<string> GetIndexes()
        {
            try
            {
                var url = GetIndexUrl(string.Empty);

                var response = _client.GetAsync(url).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());

                // The body is read as a JSON array of index names; a literal null body gives null,
                // which is replaced by an empty list.
                var indexesList = JsonConvert.DeserializeObject<List<string>>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                return indexesList ?? new List<string>();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// A non-success status gives an empty VectorDbIndex instead of an exception; DeleteIndex
        /// relies on this to see the index disappear.
        /// </summary>
        private VectorDbIndex DescribeIndex(string indexName)
        {
            try
            {
                var response = FetchIndex(indexName);
                return response.IsSuccessStatusCode
                    ? SetVectorIndexProperties(response, indexName)
                    : new VectorDbIndex();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            return new VectorDbIndex();
        }

        public void Write(IReadOnlyList<Vector> Vectors, VectorDbWriteMode writeMode = VectorDbWriteMode.Sparse)
        {
            // Every vector goes into one {"vectors":[{Id, Embedding, metadata}, ...]} body, so
            // this sends a single request however many vectors there are.
            var jdata = new JObject { ["vectors"] = JToken.FromObject(Vectors.Select(item => new { item.Id, item.Embedding, item.metadata })) };
            Write(jdata.ToString());
            // The trace reports Vectors.Count and follows the upsert call.
            TraceWriter.WriteJobTrace(TraceEvent.VectorDbRecordsWritten,
                string.Format(Localizable.Messages.VectorDbRecordsWritten.Text, Vectors.Count), Name);
        }

        public void Delete(IReadOnlyList<string> Ids)
        {
            try
            {
                // The ids are sent as a bare JSON array, for example ["a","b"].
                var jsonData = new StringContent(JsonConvert.SerializeObject(Ids), Encoding.UTF8, "application/json");
                var apiUrl = _connectInfo.BaseUrl + VectorDbConstants.vectors_delete;

                var response = _client.PostAsync(apiUrl, jsonData).GetAwaiter().GetResult();

                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        public IReadOnlyList<IVectorMatchedItem> Search(VectorDbQuery query)
        {
            // The body carries Vector, TopK and Filter, with includeMetadata set to true so
            // matches come back with their metadata.
            var jQuery = JsonConvert.SerializeObject(new { query.Vector, includeMetadata = true, query.TopK, filter = query.Filter });
            var result = Read(jQuery);

            // Read returns null after a handled failure, so this also covers failed queries.
            if (string.IsNullOrEmpty(result))
                return new List<IVectorMatchedItem>();
            var resultData = JsonConvert.DeserializeObject<SearchResults>(result);

            // A reply without matches also gives an empty list.
            return (IReadOnlyList<IVectorMatchedItem>)resultData?.Matches ?? new List<IVectorMatchedItem>();
        }

        private HttpResponseMessage FetchIndex(string index)
        {
            var url = GetIndexUrl(index);
            return _client.GetAsync(url).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Describes the configured index again so _connectInfo.BaseUrl follows its current host;
        /// the returned index object is discarded.
        /// </summary>
        public void SetIndexProperties()
        {
            try
            {
                var response = FetchIndex(_index);
                if (response.IsSuccessStatusCode)
                    SetVectorIndexProperties(response, _index);
                else
                    throw new Exception(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        /// <summary>
        /// BaseUrl follows the configured index only; describing another index leaves it as it is.
        /// </summary>
        private VectorDbIndex SetVectorIndexProperties(HttpResponseMessage response, string indexName)
        {
            var jresponse = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            var host = (string)jresponse["status"]["host"];
            // Takes the host from status.host and prefixes it with STR_HTTPs.
            var siteUrl = VectorDbConstants.STR_HTTPs + host;
            if (indexName == _index)
                _connectInfo.BaseUrl = siteUrl;

            var index = JsonConvert.DeserializeObject<VectorDbIndex>(jresponse["database"]?.ToString()) ?? new VectorDbIndex();
            // Set after deserializing the database object, so SiteUrl always reflects status.host.
            index.SiteUrl = siteUrl;

            return index;
        }

        public void CreateIndex(VectorDbIndex vectorDbIndex)
        {
            try
            {
                // A null Metric, Pods, Replicas or PodType falls back to cosine, 1, 1 or p1.x1;
                // Name and Dimension are sent as given.
                var jsonData = new StringContent(JsonConvert.SerializeObject(new
                {
                    metric = vectorDbIndex.Metric != null
                        ? vectorDbIndex.Metric
                        : VectorDbConstants.cosine,
                    pods = vectorDbIndex.Pods != null ? vectorDbIndex.Pods : 1,
                    name = vectorDbIndex.Name,
                    dimension = vectorDbIndex.Dimension,
                    replicas = vectorDbIndex.Replicas != null ? vectorDbIndex.Replicas : 1,
                    pod_type = vectorDbIndex.PodType != null ? vectorDbIndex.PodType : VectorDbConstants.STR_PODTYPE
                }), Encoding.UTF8, VectorDbConstants.application_json);

                var url = GetIndexUrl(string.Empty);

                var response = _client.PostAsync(url, jsonData).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                    DescribeIndex(vectorDbIndex.Name);
                else
                    throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        public void DeleteIndex(string name)
        {
            try
            {
                var url = GetIndexUrl(name);

                // After a successful delete the method waits for describes to stop returning the
                // index, and gives up without error after one minute.
                var response = _client.DeleteAsync(url).GetAwaiter().GetResult();

                //if we dont find the index, that means the index is already deleted. So we can consider this a success state
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    return;

                if (response.IsSuccessStatusCode)
                {
                    // Polls every 100 ms for up to one minute. The loop ends once the described
                    // name differs from the index being deleted, which includes the empty result
                    // after the index is gone.
                    var timer = new System.Threading.CancellationTokenSource(TimeSpan.FromMinutes(1));
                    do
                    {
                        System.Threading.Thread.Sleep(100);
                        var index = DescribeIndex(name);
                        if (index.Name != name) break;
                    }
                    while (!timer.IsCancellationRequested);
                }
                else
                    throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        private string GetIndexUrl(string indexName)
        {
            //https://controller.gcp-starter.pinecone.io/databases
            //https://controller.gcp-starter.pinecone.io/databases/testdatabase
            var url = string.Format(ApiBaseUrl, _environment, VectorDbConstants.STR_DATABASES, indexName);
            // An empty name yields the collection URL used for listing and creating indexes; in
            // that case the formatted text ends in a slash and goes through RemoveLastChar.
            return string.IsNullOrEmpty(indexName) ? StringExtensionMethods.RemoveLastChar(url) : url;
        }

        private void Write(string jsonData)
        {
            try
            {
                var body = new StringContent(jsonData, Encoding.UTF8, VectorDbConstants.application_json);
                // Uses writeUrl, fixed at construction, not the BaseUrl that delete and query use.
                var apiUrl = writeUrl + VectorDbConstants.vectors_upsert;
                var response = _client.PostAsync(apiUrl, body).GetAwaiter().GetResult();

                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        private string Read(string query)
        {
            try
            {
                var body = new StringContent(query, Encoding.UTF8, VectorDbConstants.application_json);
                // Query.ToLower() gives "query", so the request goes to BaseUrl plus "/query".
                var apiUrl = _connectInfo.BaseUrl + "/" + VectorDbConstants.Query.ToLower();
                var response = _client.PostAsync(apiUrl, body).GetAwaiter().GetResult();

                if (!response.IsSuccessStatusCode)
                    throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());

                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            // Reached only when RaiseUnhandledException returns.
            return null;
        }
        /// <summary>
        /// Expects comma-separated numbers and throws on empty or malformed parts. Parsing uses the
        /// invariant culture.
        /// </summary>
        internal static double[] ParseEmbedding(string embedding) => embedding.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Shape of the query reply, mapped through the JsonProperty names; Search reads only Matches.
    /// </summary>
    public class SearchResults
    {
        [JsonProperty("results")]
        public List<System.Object> Results { get; set; }

        [JsonProperty("matches")]
        public List<MatchedItem> Matches { get; set; }

        [JsonProperty("namespace")]
        public string Namespace { get; set; }
    }

}
