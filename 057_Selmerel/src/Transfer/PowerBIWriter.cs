/*
 * Pushes records into a Power BI dataset table through the Power BI REST API. Open creates the
 * dataset from the layout's fields, looks up its id by name and resolves the table name. Write
 * collects records in a bag and posts a batch once it reaches BufferSize, and EndOfInput posts
 * whatever is left. Every request is built by CreateRequest with the bearer token. The _dataSetId
 * and _tableName set in Open form the rows URL, so Open has to run before any batch is posted.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Data;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This class contains methods to push data to PowerBI Cloud Service. 
    /// </summary> 
    internal class PowerBIWriter: BaseWriter
    {
        /// <summary>
        /// JSON fragment without its outer braces, giving dataset name, table name and columns;
        /// Getschema builds it and callers wrap it in braces before sending.
        /// </summary>
        private string _schema;
        private readonly DataflowItemDataDestinationPowerBI _itemData;
        /// <summary>
        /// Records not yet posted; when full, the bag is swapped for a new one under _Locker so the
        /// full one can be posted outside that lock.
        /// </summary>
        private ConcurrentBag<RecordObject> _recordsToWrite = new ConcurrentBag<RecordObject>();
        /// <summary>
        /// Serializes rows requests so only one batch is built and posted at a time.
        /// </summary>
        private readonly object _writeLocker = new object();
        private string _dataSetId;
        private string _tableName;

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerBIWriter"/> class using
        /// the specified <see cref="DataflowItemDataDestinationPowerBI"/> object and <see cref="DataflowRuntimeContext"/>
        /// </summary>
        /// <param name="dest">The <see cref="DataflowItemDataDestinationPowerBI"/> object that includes metadata about PowerBI Destination</param>
        /// <param name="context">The <see cref="DataflowRuntimeContext"/> object processing the dataflow.</param>
        public PowerBIWriter(DataflowItemDataDestinationPowerBI dest, DataflowRuntimeContext context): base(dest.Layout.WriterOptions)
        {
            _itemData = dest;
            Context = context;
        }

        public override void Process(IDataflowTask task)
        {
            base.Process(task);
            // Completion is raised as soon as the base processing returns.
            RaiseTaskCompleted(task.Mapped);
        }

        ///<summary>
        /// Prepares the target dataset and resolves the table that rows are written to.
        ///</summary> 
        public override void Open()
        {
            try
            {
                // The dataset is created before the lookup so that GetDataset can find it by name.
                CreateDatabase();
                _dataSetId = GetDataset();
                // If the name lookup finds nothing, it is tried once more and the result is also
                // stored on the item data.
                if (string.IsNullOrWhiteSpace(_dataSetId))
                {
                    _dataSetId = _itemData.DatasetId = GetDataset();
                }
                // GetExistingTableSchema returns the table name only if the dataset already has a
                // table with that exact name, otherwise an empty string, in which case the
                // configured name is used.
                _tableName = GetExistingTableSchema(_dataSetId, _itemData.TableName);
                if (string.IsNullOrEmpty(_tableName))
                {
                    _tableName = _itemData.TableName;
                }
                _IsOpen = true;
            }
            catch (Exception ex)
            {
                // Errors are reported instead of rethrown, so _IsOpen stays false when any step
                // fails.
                RaiseUnhandledException(ex);
            }
        }

        protected override void Write(RecordObject record)
        {
            ConcurrentBag<RecordObject> bagToWrite;
            // Adding and counting happen under one lock so exactly one caller takes the full bag;
            // with BufferSize 100, calls 1 to 99 return early and the 100th swaps the bag and
            // posts all 100.
            lock (_Locker)
            {
                _recordsToWrite.Add(record);
                if (_recordsToWrite.Count < _itemData.BufferSize)
                {
                    return;
                }
                bagToWrite = _recordsToWrite;
                _recordsToWrite = new ConcurrentBag<RecordObject>();
            }
            if (bagToWrite != null)
            {
                // Posting runs outside _Locker, so other threads can fill the new bag while this
                // batch is sent.
                WriteToPowerBI(bagToWrite);
            }
        }
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);

            // Posts the remainder, fewer than BufferSize records; an empty bag still posts
            // {"rows":[]}.
            WriteToPowerBI(_recordsToWrite.AsEnumerable());
        }
        protected override void OnClose()
        {
            _IsOpen = false;
            base.OnClose();
        }
        protected override void OnTerminate()
        {
            Close();
            base.OnTerminate();
        }

        private void CreateDatabase()
        {
            BaseLayout destLayout = _itemData.Layout;
           
            // Without a token no dataset is created or dropped.
            if (_itemData.Token != null)
            {
                // When IsCreateNewDataset is false, a dataset with the same name is deleted and
                // created again, so earlier rows are lost; when true, one is created only if a
                // name is set, and nothing is deleted.
                if (!_itemData.IsCreateNewDataset)
                {
                    _schema = Getschema(destLayout);
                    string oldDatasetId = GetDataset();
                    if (!string.IsNullOrEmpty(oldDatasetId))
                        DropDataset(oldDatasetId);
                    CreateDataset();
                }
                else
                {
                    if (_itemData.DatasetName == null)
                        return;
                    _schema = Getschema(destLayout);
                    CreateDataset();
                }
            }
        }
        /// <summary>
        /// Sends DELETE datasets/{id} with the schema as body; any failure becomes a
        /// TransferException, which ends Open through its catch.
        /// </summary>
        private void DropDataset(string datasetId)
        {
            string urlSuffix = "datasets/" + datasetId;
            HttpWebRequest request = CreateRequest(urlSuffix, HttpMethod.Delete);
            byte[] data = Encoding.UTF8.GetBytes("{" + _schema + "}");
            request.ContentLength = data.Length;
            try
            {
                using (Stream requestStream = request.GetRequestStream())
                    requestStream.Write(data, 0, data.Length);
                using (request.GetResponse()) { }
            }
            catch (Exception ex)
            {
               throw new TransferException(ex);
            }
        }

        /// <summary>
        /// ContentLength starts at 0 so GET requests send no body, and callers with a body
        /// overwrite it; Timeout is taken as milliseconds, and Proxy null skips the system proxy.
        /// </summary>
        private HttpWebRequest CreateRequest(string urlSuffix, HttpMethod method)
        {
            const string serviceRootUri = "https://api.powerbi.com/v1.0/myorg";

            HttpWebRequest request = WebRequest.CreateHttp(serviceRootUri + "/" + urlSuffix);
            request.Timeout = _itemData.ConnectionTimeOut;
            request.KeepAlive = true;
            request.Method = method.ToString();
            request.ContentLength = 0;
            request.ContentType = "application/json";

            request.Headers.Add("Authorization", "Bearer " + _itemData.Token);
            request.Proxy = null;
            request.SendChunked = false;
            return request;
        }
        /// <summary>
        /// Posts the schema to datasets; the response body is not read, so the new id is found
        /// afterwards by GetDataset, and on success DatasetId is reset to an empty string.
        /// </summary>
        private void CreateDataset()
        {
            HttpWebRequest request = CreateRequest("datasets", HttpMethod.Post);
            byte[] data = Encoding.UTF8.GetBytes("{" + _schema + "}");
            request.ContentLength = data.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                try
                {
                    requestStream.Write(data, 0, data.Length);
                    using (request.GetResponse()) { _itemData.DatasetId = string.Empty; }
                }
                catch (Exception ex)
                {
                    throw new TransferException(ex);
                }
                finally
                {
                    requestStream.Flush();
                }
            }
        }

        /// <summary>
        /// Lists the datasets the token can see, turns the JSON value array into a DataTable and
        /// returns the id of the first row whose name equals DatasetName exactly and
        /// case-sensitively, or null if none does.
        /// </summary>
        private string GetDataset()
        {
            HttpWebRequest request = CreateRequest(Localizable.Strings.datasets, HttpMethod.Get);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
                {
                    string responseContent = readStream.ReadToEnd();
                    dynamic jsonObject = JsonConvert.DeserializeObject(responseContent);
                    DataTable datasets = PBIconnectionInfo.JsonStringToDataTable(jsonString: jsonObject["value"].ToString());
                    foreach (DataRow item in datasets.Rows)
                    {
                        if (item["name"].ToString() == (_itemData.DatasetName))
                        {
                            return item["id"].ToString();
                        }
                    }
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Builds the create-dataset schema from the layout's fields: the lowercased DataType name
        /// is used, except that "date" becomes "DateTime" and "real" becomes "double"; for dataset
        /// Sales, table Orders and one Date field Created it yields "name": "Sales", "tables":
        /// [{"name": "Orders", "columns":[{ "name": "Created", "dataType": "DateTime"}]}].
        /// </summary>
        private string Getschema(IMetaObject meta)
        {
            StringBuilder schemaBuilder = new();
            schemaBuilder.Append($"\"name\": \"{_itemData.DatasetName}\", \"tables\": [{{\"name\": \"{_itemData.TableName}\", \"columns\":[");
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                string type = ((RecordField)meta.Elements[i]).DataType.ToString().ToLower();
                string name = ((RecordField)meta.Elements[i]).Name;
                if (type == "date")
                {
                    type = "DateTime";
                }
                if (type == "real")
                {
                    type = "double";
                }
                string schemaText = $"{{ \"name\": \"{name}\", \"dataType\": \"{type}\"}}";
                // The closing "]}]" is appended only after the last element, and commas after all
                // others.
                schemaBuilder.Append(i == meta.Elements.Count - 1 ? schemaText + "]}]" : schemaText + ",");
            }
            return schemaBuilder.ToString();
        }
        private string GetExistingTableSchema(string datasetId, string tableName)
        {
            string urlSuffix = "datasets/" + datasetId + "/tables";
            HttpWebRequest request = CreateRequest(urlSuffix, HttpMethod.Get);
            request.Proxy = null;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
                {
                    string responseContent = readStream.ReadToEnd();
                    dynamic jsonObject = JsonConvert.DeserializeObject(responseContent);
                    DataTable tables = PBIconnectionInfo.JsonStringToDataTable(jsonString: jsonObject["value"].ToString());
                    // Matching is exact and case-sensitive; no match gives an empty string rather
                    // than null.
                    return tables.Rows.Cast<DataRow>().Select<DataRow, string>(row => row["name"].ToString()).FirstOrDefault(name => name == tableName) ?? string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Produces the UTF-8 body {"rows":[...]} with one JSON object per record; for three
        /// records the comma check gives r1,r2,r3 with no trailing comma.
        /// </summary>
        private byte[] GetBytesForRecords(IEnumerable<RecordObject> records)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(ms, Encoding.UTF8))
                {
                    writer.Write("{\"rows\":[");
                    int i = 0;
                    foreach (RecordObject record in records)
                    {
                        i++;
                        WriteRecord(writer, record);
                        if (i != records.Count())
                        {
                            writer.Write(",");
                        }
                    }
                    writer.Write("]}");
                }
                // ToArray is called after the writer is disposed, so the writer's buffered text
                // has already been flushed into the stream.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Keys are the layout field names and values come from the record at each field's Index; a
        /// null value is replaced by the field type's initial value so every column appears in
        /// every row.
        /// </summary>
        private void WriteRecord(StreamWriter writer, RecordObject record)
        {
            Dictionary<string, object> dir = new Dictionary<string, object>();
            for (int i = 0; i < _itemData.Layout.Fields.Count; i++)
            {
                dir.Add(_itemData.Layout.Fields[i].Name, record[_itemData.Layout.Fields[i].Index] ??
                                                          (_itemData.Layout.Fields[i].FieldDataType).GetInitValue(true));
            }
            writer.Write(JsonConvert.SerializeObject(dir));
        }

        /// <summary>
        /// Posts a batch to datasets/{id}/tables/{name}/rows; failures are passed to
        /// RaiseUnhandledException, not thrown, and the batch is not sent again.
        /// </summary>
        private void WriteToPowerBI(IEnumerable<RecordObject> records)
        {
            string urlSuffix = $"datasets/{_dataSetId}/tables/{_tableName}/rows";
            lock (_writeLocker)
            {
                byte[] data = GetBytesForRecords(records);
                HttpWebRequest request = CreateRequest(urlSuffix, HttpMethod.Post);
                request.ContentLength = data.Length;
                Stream requestStream = null;
                try
                {
                    using (requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(data, 0, data.Length);

                        // The response is only disposed; an error status makes GetResponse throw,
                        // which leads to the catch below.
                        using (request.GetResponse()) { };

                        return;
                    }
                }
                catch (Exception ex)
                {
                    RaiseUnhandledException(ex);
                }
                finally
                {
                    requestStream?.Flush();
                }
            }
        }
    }
}
