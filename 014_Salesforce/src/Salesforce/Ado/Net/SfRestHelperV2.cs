using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selmerel.Salesforce;
using RecordChunk = Salesforce.Ado.Net.SalesforceRestV1.RecordChunk;
using SObject = Salesforce.Ado.Net.SalesforceRestV1.SObject;

namespace Salesforce.Ado.Net
{
    /// <summary>
    /// Calls of the REST interface: describe, query and the sObject collection writes (up to 200
    /// records a call, allOrNone false so each record succeeds or fails on its own). On 401 the
    /// connection's token is refreshed and the call sent again; any other failure throws
    /// SfException with the response text.
    /// </summary>
    public static class SfRestHelperV2
    {
        public const string ApiVersion = "v60.0";
        private const string DataRoute = "/services/data/" + ApiVersion;

        private static readonly HttpClient Client = new HttpClient();

        public static async Task<JObject> GetTableMetadata(SfConnection connection, string tableName)
        {
            return JObject.Parse(await InvokeApi(connection, HttpMethod.Get, DataRoute + "/sobjects/" + tableName + "/describe", null));
        }

        public static async Task<DataTable> GetTablesList(SfConnection connection)
        {
            return SfHelper.TableSchematoDataTable(await InvokeApi(connection, HttpMethod.Get, DataRoute + "/sobjects", null));
        }

        /// <summary>
        /// With isNextPage the text is the nextRecordsUrl of an earlier page; otherwise it is the
        /// SOQL text, sent to queryAll when deleted records are retrieved too.
        /// </summary>
        public static async Task<RecordChunk> SendQuery(SfConnection connection, string text, bool retrieveDeleted, bool isNextPage)
        {
            var path = isNextPage ? text : DataRoute + (retrieveDeleted ? "/queryAll/?q=" : "/query/?q=") + Uri.EscapeDataString(text);
            var records = SfHelper.RecordstoDataTable(JObject.Parse(await InvokeApi(connection, HttpMethod.Get, path, null)), out var nextRecordsUrl);
            return new RecordChunk { nextrecordsurl = nextRecordsUrl, records = records };
        }

        public static Task<List<SfRequestResult>> Insert(SObject[] objects, SfConnection connection, string tableName)
        {
            return Write(connection, HttpMethod.Post, DataRoute + "/composite/sobjects", Records(objects, tableName, null));
        }

        /// <summary>
        /// Each record is matched by the value of its key field, sent as its Id.
        /// </summary>
        public static Task<List<SfRequestResult>> Update(SObject[] objects, SfConnection connection, string tableName, string externalIdField)
        {
            return Write(connection, HttpMethod.Patch, DataRoute + "/composite/sobjects", Records(objects, tableName, externalIdField));
        }

        public static Task<List<SfRequestResult>> Upsert(SObject[] objects, SfConnection connection, string tableName, string externalIdField)
        {
            return Write(connection, HttpMethod.Patch, DataRoute + "/composite/sobjects/" + tableName + "/" + externalIdField, Records(objects, tableName, null));
        }

        /// <summary>
        /// The ids are record ids, so the key field is not needed to find the records.
        /// </summary>
        public static async Task<List<SfRequestResult>> Delete(string[] ids, SfConnection connection, string externalIdField)
        {
            var path = DataRoute + "/composite/sobjects?allOrNone=false&ids=" + string.Join(",", ids.Select(Uri.EscapeDataString));
            return JsonConvert.DeserializeObject<List<SfRequestResult>>(await InvokeApi(connection, HttpMethod.Delete, path, null));
        }

        private static JObject Records(SObject[] objects, string tableName, string idField)
        {
            var records = new JArray();
            foreach (var o in objects)
            {
                var record = JObject.FromObject(o);
                record.AddFirst(new JProperty("attributes", new JObject { ["type"] = tableName }));
                if (idField != null)
                    record["Id"] = JToken.FromObject(o[idField]);
                records.Add(record);
            }
            return new JObject { ["allOrNone"] = false, ["records"] = records };
        }

        private static async Task<List<SfRequestResult>> Write(SfConnection connection, HttpMethod method, string path, JObject body)
        {
            return JsonConvert.DeserializeObject<List<SfRequestResult>>(await InvokeApi(connection, method, path, body.ToString(Formatting.None)));
        }

        private static async Task<string> InvokeApi(SfConnection connection, HttpMethod method, string path, string json)
        {
            var request = new HttpRequestMessage(method, connection.ServiceURL + path);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", connection.AuthToken);

            var response = await Client.SendAsync(request);
            var result = await response.Content.ReadAsStringAsync();
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                connection.RefreshToken();
                return await InvokeApi(connection, method, path, json);
            }
            if (!response.IsSuccessStatusCode)
                throw new SfException(Salesforce.Ado.Net.SalesforceRestV1.SfRestHelper.FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
            return result;
        }
    }
}
