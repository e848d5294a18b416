/*
 * Sends REST requests for an SfConnection and turns the JSON replies into DataTables, JObjects or
 * per-record batch results. SendRequest builds every HTTP call the class makes: the URL is
 * con.ServiceURL plus one of the static routes, with a JSON Accept header and an authorization
 * header built from con.AuthToken. Queries and describe calls return parsed data, or throw
 * SfException with the reply body after FiltreJsonMessage strips its JSON punctuation. Create,
 * Update, Upsert and Delete block on async versions. Those versions seed a dictionary with one
 * success entry per record, call con.Open(), send one composite request, then overwrite entries
 * from the reply's error details.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfRestHelper
    {
        public const string client_id = "YOUR_CLIENT_ID";
        public const string client_secret = "YOUR_CLIENT_SECRET";
        /// <summary>
        /// The route strings below are static fields that read apiversion once, when the type
        /// initializes, so assigning apiversion later leaves the routes unchanged.
        /// </summary>
        public static string apiversion = "v60.0";
        public static string GetTableRouteComposite = "/services/data/" + apiversion + "/composite/tree";
        public static string GetTableRouteCompositeUpdate = "/services/data/" + apiversion + "/composite/sobjects";
        public static string GetTableRoute = "/services/data/"+ apiversion+"/sobjects";
        public static string GetQueryResultRoute ="/services/data/" + apiversion + "/query/?q=";
        public static string GetQueryAllResultRoute = "/services/data/" + apiversion + "/queryAll/?q=";
        /// <summary>
        /// Creates a new HttpClient and request for each call, and returns the raw response without
        /// checking its status; each caller reads the body and tests IsSuccessStatusCode itself.
        /// </summary>
        public async static Task<System.Net.Http.HttpResponseMessage> SendRequest(SfConnection con, string parameter, System.Net.Http.HttpMethod httpMethod = null, object data = null)
        {
            var httpClient = new System.Net.Http.HttpClient();
            System.Net.Http.HttpRequestMessage request = null;
            // With no method given, the request is a GET with no body; any explicit method, even
            // Delete, gets a JSON body.
            if (httpMethod ==null)
            {
                request = new System.Net.Http.HttpRequestMessage(httpMethod ?? System.Net.Http.HttpMethod.Get, con.ServiceURL + parameter);
            }
            else
            {
                request = new System.Net.Http.HttpRequestMessage(httpMethod, con.ServiceURL + parameter);
                // The body is the Json.NET serialization of data, so a null data argument, as
                // Delete passes, sends the JSON literal null.
                System.Net.Http.HttpContent content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(data), Encoding.UTF8, Localizable.Strings.applicationjson1);
                request.Content = content;
            }
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(Localizable.Strings.applicationjson1));
            request.Headers.Add(Localizable.Strings.authorization, Localizable.Strings.Bearer + con.AuthToken);
            return await httpClient.SendAsync(request);
        }
        /// <summary>
        /// parameter is appended to ServiceURL unchanged, so callers pass a full path such as
        /// GetQueryResultRoute followed by query text.
        /// </summary>
        public async static Task<RecordChunk> SendQuery(SfConnection con, string parameter)
        {
            var response = await SendRequest(con, parameter);
            // The body is read before the status check so that a failure can carry the server's
            // message.
            string result = await response.Content.ReadAsStringAsync();
            string resulturl = string.Empty;
            if (response.IsSuccessStatusCode)
            {
                // RecordstoDataTable returns the records as a table and passes the next-records
                // URL out; both go into the RecordChunk, so a caller can request the following
                // page with another SendQuery.
                DataTable dataTable = SfHelper.RecordstoDataTable(Newtonsoft.Json.Linq.JObject.Parse(result), out resulturl);
                return new RecordChunk() { nextrecordsurl =resulturl, records=dataTable};
            }
            else
                throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
        }
        /// <summary>
        /// Removes every occurrence of each listed character, one character at a time; for example,
        /// [{"message":"x","errorCode":"Y"}] with the usual set of brackets, braces and quotes
        /// becomes message:x,errorCode:Y.
        /// </summary>
        public static string FiltreJsonMessage(string message,char[] charsToRemove)
        {
            foreach (char c in charsToRemove)
            {
                message = message.Replace(c.ToString(), string.Empty);
            }
            return message;
        }
        /// <summary>
        /// Reads a JSON array of per-record results from a request that succeeded and pairs item i
        /// with keys[i] by position, so keys must be in the same order as the records that were
        /// sent.
        /// </summary>
        private static void ReadRecordErrors(string result, string[] keys, Dictionary<string, BatchResult> lists)
        {
            JArray items = JArray.Parse(result);
            // Stops at the shorter of the two lengths, so extra items or extra keys are ignored
            // rather than causing an index error.
            for (int i = 0; i < items.Count && i < keys.Length; i++)
            {
                // A missing success property casts to null, which is not false, so only items that
                // explicitly report success false are turned into failures.
                if ((bool?)items[i]["success"] != false) continue;
                // Only the first error of a failed record is kept; a failed item with no errors
                // array still gets an empty Fields list and null Message and StatusCode.
                JToken error = items[i]["errors"]?.FirstOrDefault();
                BatchResult batchResult = new BatchResult() { Id = keys[i], Success = false, Created = false, Errors = new BatchResultErrors() };
                batchResult.Errors.Fields = new List<string>();
                if (error != null)
                {
                    batchResult.Errors.Message = error.Value<string>("message");
                    batchResult.Errors.StatusCode = error.Value<string>("statusCode");
                    if (error["fields"] != null)
                        batchResult.Errors.Fields = error["fields"].Values<string>().ToList();
                }
                // The indexer replaces the success entry seeded by the caller, or adds one if the
                // key was not seeded.
                lists[keys[i]] = batchResult;
            }
        }
        /// <summary>
        /// Fetches the describe JSON of one sObject, using the route plus the object path plus the
        /// describe suffix, and returns it parsed as a JObject.
        /// </summary>
        public async static Task<Newtonsoft.Json.Linq.JObject> DescribeSObject(SfConnection con, string sobjectpath)
        {
            System.Net.Http.HttpResponseMessage response = await SendRequest(con,GetTableRoute+"/" + sobjectpath + Localizable.Strings.describe);
            string result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                // Success clears the retry flag so that a later failure on this connection can
                // again retry once.
                con.triedonce = false;
                return Newtonsoft.Json.Linq.JObject.Parse(result);
            }
            else
            {
                // After a first failure, con.triedonce is set, the connection is opened again, and
                // the call repeats once. A second failure clears the flag and throws, so the
                // recursion is at most one level deep. The flag lives on the connection, so calls
                // sharing it share the flag.
                if (!con.triedonce)
                {
                    con.triedonce = true;
                    con.Open();
                    return await DescribeSObject(con, sobjectpath);
                }
                else
                {
                    con.triedonce = false;
                    throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
                }
            }
        }
        /// <summary>
        /// Lists the org's sObjects from the bare sobjects route and converts the JSON into a
        /// DataTable; unlike DescribeSObject there is no retry on failure.
        /// </summary>
        public async static Task<DataTable> DescribeGlobal(SfConnection con)
        {
            System.Net.Http.HttpResponseMessage response = await SendRequest(con, GetTableRoute);
            string result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return SfHelper.TableSchematoDataTable(result);
            }
            else
            {
                throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
            }
        }
        /// <summary>
        /// Runs the async version on the thread pool and blocks on Result, so exceptions such as
        /// SfException reach the caller wrapped in an AggregateException. Update, Upsert and Delete
        /// wrap their async versions the same way.
        /// </summary>
        public static List<BatchResultList> Create(SObject[] objects, SfConnection con, string TableName) 
        {
            return Task.Run(() => CreateAsync(objects, con, TableName)).Result;
        }
        /// <summary>
        /// Inserts records through the composite tree route; returns a single BatchResultList
        /// holding one entry per record.
        /// </summary>
        private async static Task<List<BatchResultList>> CreateAsync(SObject[] objects, SfConnection con, string TableName)
        {
            BatchResultList batchResultList = new BatchResultList();
            Dictionary<string, BatchResult> lists = new Dictionary<string, BatchResult>();
            for (int i = 0; i < objects.Length; i++)
            {
                SObject mainsobject = new SObject();
                SObject att = new SObject();
                // The reference id is the decimal text of the object's hash code; it keys the
                // result dictionary and is how error items in the reply are matched back to
                // records. Two objects with equal hash codes make lists.Add throw
                // ArgumentException.
                int intpr =objects[i].GetHashCode();
                string guid = intpr.ToString();
                att.Add(Localizable.Strings.type, TableName);
                att.Add(Localizable.Strings.referenceId, guid );
                // Every record starts out as a success. A failed response marks every record as
                // not created, and records named in an error response get the error details.
                lists.Add(guid, new BatchResult() { Success =true , Created = true});
                // Each record is rebuilt with attributes first and then the original fields copied
                // in order, giving the shape the composite tree body uses.
                mainsobject.Add(Localizable.Strings.attributes, att);
                foreach (var kv in objects[i])
                {
                    mainsobject.Add(kv.Key, kv.Value);
                }
                // The caller's array is modified in place: after the call each element is the
                // wrapped record, not the object that was passed in.
                objects[i] = mainsobject;
            }
            // The connection is opened just before the request, after all records have been
            // prepared.
            con.Open();
            SObject sObject = new SObject
            {
                { "records", objects }
            };
            // The POST body is {"records": [...]} and the object name is appended to the route.
            var response = await SendRequest(con, GetTableRouteComposite + "/" + TableName, System.Net.Http.HttpMethod.Post, sObject);
            var result = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                // Keys are copied with ToList because assigning through the indexer while
                // enumerating Keys would invalidate the enumerator.
                foreach (string pendingKey in lists.Keys.ToList())
                {
                    lists[pendingKey] = new BatchResult() { Success = false, Created = false };
                }
                try
                {
                    // Each results item is walked property by property. Non-errors properties set
                    // key, so the reference id must come before errors in the item. A missing
                    // results property, a non-property child or an error with fewer than three
                    // properties throws, and the catch turns that into SfException.
                    foreach (var item in Newtonsoft.Json.Linq.JObject.Parse(result)["results"])
                    {
                        BatchResult batchResult = new BatchResult();
                        batchResult.Success = true;
                        batchResult.Created = true;
                        string key = string.Empty;
                        foreach (var itemx in item.Children())
                        {
                            if ((itemx as Newtonsoft.Json.Linq.JProperty).Name.Equals("errors"))
                            {
                                // Children().Children() flattens the properties of every error
                                // object into one array. Position 0 is read as the status code, 1
                                // as the message and 2 as the fields array, so only the first
                                // error is used and its property order matters.
                                Newtonsoft.Json.Linq.JToken[] jTokens = Newtonsoft.Json.Linq.JArray.Parse((itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString()).Children().Children().ToArray();
                                batchResult.Success = false;
                                batchResult.Created = false;
                                batchResult.Errors = new BatchResultErrors();
                                batchResult.Errors.Message = ((jTokens[1] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.StatusCode = ((jTokens[0] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.Fields = new List<string>();
                                foreach (var jf in jTokens[2].Children().Children())
                                {
                                    batchResult.Errors.Fields.Add(jf.Value<string>());
                                }
                                // Stores the failure under the id read from the preceding
                                // property, replacing the entry reset above.
                                lists[key] = batchResult;
                            }
                            else
                            {
                                key = (itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString();
                            }
                        }
                    }
                }
                catch
                {
                    throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
                }
            }
            // The returned list always holds exactly one BatchResultList, even for an empty input
            // array.
            foreach (var obj in lists)
            {
                batchResultList.Items.Add(obj.Value);
            }
            return new List<BatchResultList> { batchResultList };
        }
        public static List<BatchResultList> Update(SObject[] objects, SfConnection con, string TableName)
        {
            return Task.Run(() => UpdateAsync(objects, con, TableName)).Result;
        }
        /// <summary>
        /// Updates existing records through the composite sobjects route with PATCH; each input
        /// object must contain an Id entry, which keys its result.
        /// </summary>
        private async static Task<List<BatchResultList>> UpdateAsync(SObject[] objects, SfConnection con, string TableName)
        {
            BatchResultList batchResultList = new BatchResultList();
            Dictionary<string, BatchResult> lists = new Dictionary<string, BatchResult>();
            for (int i = 0; i < objects.Length; i++)
            {
                SObject mainsobject = new SObject();
                // Only the type attribute is added here; the record's own Id field, copied below,
                // identifies it.
                SObject att = new SObject { { "type", TableName } };
                // Duplicate Ids make Dictionary.Add throw ArgumentException before any request is
                // sent.
                lists.Add(objects[i]["Id"].ToString(), new BatchResult() { Id = objects[i]["Id"].ToString(), Success = true, Created = true });
                mainsobject.Add(Localizable.Strings.attributes, att);
                foreach (var kv in objects[i])
                {
                    mainsobject.Add(kv.Key, kv.Value);
                }
                objects[i] = mainsobject;
            }
            con.Open();
            SObject sObject = new SObject
            {
                { "records", objects },
                { "allOrNone", false }
            };
            var response = await SendRequest(con, GetTableRouteCompositeUpdate, new System.Net.Http.HttpMethod(Localizable.Strings.PATCH), sObject);
            var result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                // The wrapped records still carry Id because every original field was copied, so
                // these keys follow the order in which the records were sent, matching the reply's
                // array.
                ReadRecordErrors(result, objects.Select(o => o["Id"].ToString()).ToArray(), lists);
            }
            else
            {
                try
                {
                    // Non-success replies are parsed with the same results and errors property
                    // layout as in CreateAsync, keyed here by the value read before errors.
                    foreach (var item in Newtonsoft.Json.Linq.JObject.Parse(result)["results"])
                    {
                        BatchResult batchResult = new BatchResult();
                        batchResult.Success = true;
                        batchResult.Created = true;
                        string key = string.Empty;
                        foreach (var itemx in item.Children())
                        {
                            if ((itemx as Newtonsoft.Json.Linq.JProperty).Name.Equals("errors"))
                            {
                                Newtonsoft.Json.Linq.JToken[] jTokens = Newtonsoft.Json.Linq.JArray.Parse((itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString()).Children().Children().ToArray();
                                batchResult.Success = false;
                                batchResult.Created = false;
                                batchResult.Errors = new BatchResultErrors();
                                batchResult.Errors.Message = ((jTokens[1] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.StatusCode = ((jTokens[0] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.Fields = new List<string>();
                                foreach (var jf in jTokens[2].Children().Children())
                                {
                                    batchResult.Errors.Fields.Add(jf.Value<string>());
                                }
                                lists[key] = batchResult;
                            }
                            else
                            {
                                key = (itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString();
                            }
                        }
                    }
                }
                catch
                {
                    throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
                }
            }
            foreach (var obj in lists)
            {
                batchResultList.Items.Add(obj.Value);
            }
            return new List<BatchResultList> { batchResultList };
        }
        public static List<BatchResultList> Upsert(string externalIdField,SObject[] objects, SfConnection con, string TableName)
        {
            return Task.Run(() => UpsertAsync(externalIdField,objects, con, TableName)).Result;
        }
        /// <summary>
        /// Builds and sends the same PATCH request to the composite sobjects route as UpdateAsync,
        /// keyed by each object's Id; externalIdField does not appear in the request.
        /// </summary>
        public async static Task<List<BatchResultList>> UpsertAsync(string externalIdField,SObject[] objects, SfConnection con, string TableName)
        {
            BatchResultList batchResultList = new BatchResultList();
            Dictionary<string, BatchResult> lists = new Dictionary<string, BatchResult>();
            for (int i = 0; i < objects.Length; i++)
            {
                SObject mainsobject = new SObject();
                SObject att = new SObject { { "type", TableName } };
                lists.Add(objects[i]["Id"].ToString(), new BatchResult() { Id = objects[i]["Id"].ToString(), Success = true, Created = true });
                mainsobject.Add(Localizable.Strings.attributes, att);
                foreach (var kv in objects[i])
                {
                    mainsobject.Add(kv.Key, kv.Value);
                }
                objects[i] = mainsobject;
            }
            con.Open();
            SObject sObject = new SObject
            {
                { "records", objects },
                { "allOrNone", false }
            };
            var response = await SendRequest(con, GetTableRouteCompositeUpdate, new System.Net.Http.HttpMethod(Localizable.Strings.PATCH), sObject);
            var result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                // Per-record outcomes are matched by position to the Ids of the records sent, as
                // in UpdateAsync.
                ReadRecordErrors(result, objects.Select(o => o["Id"].ToString()).ToArray(), lists);
            }
            else
            {
                try
                {
                    // Error replies are parsed with the same positional layout as in CreateAsync;
                    // parse failures become SfException.
                    foreach (var item in Newtonsoft.Json.Linq.JObject.Parse(result)["results"])
                    {
                        BatchResult batchResult = new BatchResult();
                        batchResult.Success = true;
                        batchResult.Created = true;
                        string key = string.Empty;
                        foreach (var itemx in item.Children())
                        {
                            if ((itemx as Newtonsoft.Json.Linq.JProperty).Name.Equals("errors"))
                            {
                                Newtonsoft.Json.Linq.JToken[] jTokens = Newtonsoft.Json.Linq.JArray.Parse((itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString()).Children().Children().ToArray();
                                batchResult.Success = false;
                                batchResult.Created = false;
                                batchResult.Errors = new BatchResultErrors();
                                batchResult.Errors.Message = ((jTokens[1] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.StatusCode = ((jTokens[0] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.Fields = new List<string>();
                                foreach (var jf in jTokens[2].Children().Children())
                                {
                                    batchResult.Errors.Fields.Add(jf.Value<string>());
                                }
                                lists[key] = batchResult;
                            }
                            else
                            {
                                key = (itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString();
                            }
                        }
                    }
                }
                catch
                {
                    throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
                }
            }
            foreach (var obj in lists)
            {
                batchResultList.Items.Add(obj.Value);
            }
            return new List<BatchResultList> { batchResultList };
        }
        public static List<BatchResultList> Delete(string[] ids, SfConnection con, string TableName)
        {
            return Task.Run(() => DeleteAsync(ids, con, TableName)).Result;
        }
        /// <summary>
        /// Deletes records by id through the composite sobjects route with the ids in the query
        /// string, returning one result entry per id.
        /// </summary>
        private async static Task<List<BatchResultList>> DeleteAsync(string[] ids, SfConnection con, string TableName)
        {
            BatchResultList batchResultList = new BatchResultList();
            Dictionary<string, BatchResult> lists = new Dictionary<string, BatchResult>();
            string strids = string.Empty;
            for (int i = 0; i < ids.Length; i++)
            {
                lists.Add(ids[i], new BatchResult() { Id = ids[i], Success = true, Created = true });
                // Ids are joined with trailing commas; for example, ["a","b"] gives "a,b," here
                // and "a,b" after the last character is removed below.
                strids += ids[i] + ",";
            }
            // An empty ids array leaves strids empty, and Remove(-1) throws
            // ArgumentOutOfRangeException, so at least one id is required.
            strids = strids.Remove(strids.Length - 1) ;
            con.Open();
            // The URL is the route, the ids segment string, the joined ids and the allOrNone
            // segment string, concatenated with no separators added here.
            var response = await SendRequest(con, GetTableRouteCompositeUpdate+ Localizable.Strings.ids + strids + Localizable.Strings.allOrNonefalse, System.Net.Http.HttpMethod.Delete, null);
            var result = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                // The reply array is matched to ids by position, so its order must follow the
                // order of the ids in the request.
                ReadRecordErrors(result, ids, lists);
            }
            else
            {
                try
                {
                    // Error replies use the same results parsing as the other batch methods, and
                    // any shape mismatch becomes SfException.
                    foreach (var item in Newtonsoft.Json.Linq.JObject.Parse(result)["results"])
                    {
                        BatchResult batchResult = new BatchResult();
                        batchResult.Success = true;
                        batchResult.Created = true;
                        string key = string.Empty;
                        foreach (var itemx in item.Children())
                        {
                            if ((itemx as Newtonsoft.Json.Linq.JProperty).Name.Equals("errors"))
                            {
                                Newtonsoft.Json.Linq.JToken[] jTokens = Newtonsoft.Json.Linq.JArray.Parse((itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString()).Children().Children().ToArray();
                                batchResult.Success = false;
                                batchResult.Created = false;
                                batchResult.Errors = new BatchResultErrors();
                                batchResult.Errors.Message = ((jTokens[1] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.StatusCode = ((jTokens[0] as Newtonsoft.Json.Linq.JProperty).Value).Value<string>();
                                batchResult.Errors.Fields = new List<string>();
                                foreach (var jf in jTokens[2].Children().Children())
                                {
                                    batchResult.Errors.Fields.Add(jf.Value<string>());
                                }
                                lists[key] = batchResult;
                            }
                            else
                            {
                                key = (itemx as Newtonsoft.Json.Linq.JProperty).Value.ToString();
                            }
                        }
                    }
                }
                catch
                {
                    throw new SfException(FiltreJsonMessage(result, "[]{}\"".ToCharArray()));
                }
            }
            foreach (var obj in lists)
            {
                batchResultList.Items.Add(obj.Value);
            }
            return new List<BatchResultList> { batchResultList };
        }
    }
}
