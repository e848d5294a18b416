/*
 * Talks to the Pinecone REST API through one HttpClient that carries the access token in an
 * api-key header. Index management calls go to a controller URL built from the environment, while
 * vector upserts, updates, deletes and queries go to the index host held in
 * VectorDbAuthentication.SiteUrl; DescribeIndex, SetIndexProperties and CreateIndex fill that
 * field, so one of them has to succeed before any data call. Each public method blocks on the
 * async HTTP call, turns a failed status into an Exception carrying the response body, and passes
 * any exception to RaiseUnhandledException before returning a fallback value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.VectorDb;

public class PineconeDbProvider : Processor, IVectorDbProvider
{
    private const string ApiBaseUrl = "https://controller.{0}.pinecone.io/{1}/{2}";
    private readonly HttpClient _client;
    private readonly VectorDatabaseInfo _vectorDbInfo;

    public PineconeDbProvider(VectorDatabaseInfo vectorDbInfo)
    {
        _vectorDbInfo = vectorDbInfo;
        _client = new HttpClient();
        // The header is set once here and sent with every request, so reassigning AccessToken
        // afterwards does not change what this client sends.
        _client.DefaultRequestHeaders.Add("api-key", _vectorDbInfo.VectorDbAuthentication.AccessToken);
    }

    public bool TestConnection()
    {
        try
        {
            // Listing the databases endpoint serves as the probe; a non-success status is reported
            // through RaiseUnhandledException and yields false.
            var apiUrl = GetIndexUrl(string.Empty);

            var response = _client.GetAsync(apiUrl).GetAwaiter().GetResult();
            if (response.IsSuccessStatusCode) return true;

            var result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            throw new Exception(result);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
            return false;
        }
    }

    public IEnumerable<string> GetIndexes()
    {
        try
        {
            var apiUrl = GetIndexUrl(string.Empty);

            var response = _client.GetAsync(apiUrl).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                throw new Exception(result);
            }
            var jsonResult = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // The body is expected to be a JSON array of index names; a null deserialization
            // result becomes an empty list, as does any failure, so an empty result alone does not
            // show the call succeeded.
            return JsonConvert.DeserializeObject<List<string>>(jsonResult) ?? [];
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
            return [];
        }
    }

    public VectorDbIndex DescribeIndex()
    {
        try
        {
            var response = FetchIndex();
            // A non-success status returns an empty VectorDbIndex without reporting anything,
            // unlike SetIndexProperties, which raises the response body.
            return response.IsSuccessStatusCode ? SetVectorIndexProperties(response) : new VectorDbIndex();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
            return new VectorDbIndex();
        }
    }

    private HttpResponseMessage FetchIndex()
    {
        var apiUrl = GetIndexUrl(_vectorDbInfo.IndexName);
        return _client.GetAsync(apiUrl).GetAwaiter().GetResult();
    }

    public void SetIndexProperties()
    {
        try
        {
            var response = FetchIndex();
            if (response.IsSuccessStatusCode) SetVectorIndexProperties(response);
            else throw new Exception(response.Content.ReadAsStringAsync().Result);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private VectorDbIndex SetVectorIndexProperties(HttpResponseMessage response)
    {
        var responseJson = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        var host = (string)responseJson["status"]["host"];
        _vectorDbInfo.VectorDbAuthentication.SiteUrl = "https://" + host;

        // The database object is mapped onto VectorDbIndex and given the same SiteUrl.
        var index = JsonConvert.DeserializeObject<VectorDbIndex>(responseJson["database"]?.ToString()) ?? new VectorDbIndex();
        index.SiteUrl = _vectorDbInfo.VectorDbAuthentication.SiteUrl;
        return index;
    }

    public void CreateIndex(VectorDbIndex vectorDbIndex)
    {
        try
        {
            // Unset optional fields fall back to the cosine metric, one pod, one replica and pod
            // type p1.x1; name and dimension are sent as given.
            var requestData = new
            {
                metric = vectorDbIndex.Metric ?? "cosine",
                pods = vectorDbIndex.Pods ?? 1,
                name = vectorDbIndex.Name,
                dimension = vectorDbIndex.Dimension,
                replicas = vectorDbIndex.Replicas ?? 1,
                pod_type = vectorDbIndex.PodType ?? "p1.x1"
            };

            var content = new StringContent(JsonConvert.SerializeObject(requestData), Encoding.UTF8, "application/json");
            var apiUrl = GetIndexUrl(string.Empty);
            var response = _client.PostAsync(apiUrl, content).GetAwaiter().GetResult();

            // The returned index is discarded, leaving only the side effect of refreshing SiteUrl;
            // DescribeIndex looks up the configured IndexName, not vectorDbIndex.Name.
            if (response.IsSuccessStatusCode) DescribeIndex();
            else throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    public void DeleteIndex()
    {
        try
        {
            var apiUrl = GetIndexUrl(_vectorDbInfo.IndexName);
            var response = _client.DeleteAsync(apiUrl).GetAwaiter().GetResult();

            // A missing index counts as already deleted and returns without error.
            if (response.StatusCode == HttpStatusCode.NotFound) return;

            if (response.IsSuccessStatusCode)
            {
                // The token source serves only as a one-minute timer: the loop polls every 100 ms
                // until DescribeIndex returns an index whose Name no longer matches, such as the
                // empty one returned once the lookup fails, and ends silently when the minute is
                // up.
                using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(1));
                do
                {
                    Thread.Sleep(100);
                    var index = DescribeIndex();

                    if (index.Name != _vectorDbInfo.IndexName) break;
                }
                while (!cts.IsCancellationRequested);
            }
            else throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private string GetIndexUrl(string indexName)
    {
        var url = string.Format(ApiBaseUrl, _vectorDbInfo.Enviroment, "databases", indexName);
        // With an empty name the formatted URL ends in the slash before the empty placeholder and
        // is passed through RemoveLastChar; with a name it is used unchanged.
        return string.IsNullOrEmpty(indexName) ? url.RemoveLastChar() : url;
    }

    public void Write(string jsonData)
    {
        try
        {
            const string operation = "vectors/upsert";
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
            // The caller's JSON is posted unchanged to the upsert path under SiteUrl, so its
            // request shape is entirely the caller's to get right.
            var apiUrl = _vectorDbInfo.VectorDbAuthentication.SiteUrl + "/" + operation;
            var response = _client.PostAsync(apiUrl, content).GetAwaiter().GetResult();

            if (!response.IsSuccessStatusCode)
                throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    public void DeleteVector(string Ids)
    {
        try
        {
            const string operation = "vectors/delete";
            // Ids is posted as the whole raw JSON body, exactly as given.
            var content = new StringContent(Ids, Encoding.UTF8, "application/json");
            var apiUrl = _vectorDbInfo.VectorDbAuthentication.SiteUrl + "/" + operation;
            var response = _client.PostAsync(apiUrl, content).GetAwaiter().GetResult();

            if (!response.IsSuccessStatusCode)
                throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    public void UpdateVector(string jsonData)
    {
        try
        {
            const string operation = "vectors/update";
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
            var apiUrl = _vectorDbInfo.VectorDbAuthentication.SiteUrl + "/" + operation;
            var response = _client.PostAsync(apiUrl, content).GetAwaiter().GetResult();

            if (!response.IsSuccessStatusCode)
                throw new Exception(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    public string Read(string query)
    {
        try
        {
            const string operation = "Query";
            var content = new StringContent(query, Encoding.UTF8, "application/json");
            // Lowercasing the operation gives the path "/query"; the raw response body is
            // returned, or an empty string on any failure.
            var apiUrl = _vectorDbInfo.VectorDbAuthentication.SiteUrl + "/" + operation.ToLower();
            var response = _client.PostAsync(apiUrl, content).GetAwaiter().GetResult();

            if (!response.IsSuccessStatusCode)
            {
                var error = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                throw new Exception(error);
            }
            return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
            return string.Empty;
        }
    }

}
