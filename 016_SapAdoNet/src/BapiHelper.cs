/*
 * Fetches SAP function descriptions and filled data objects from a JSON web service rather than
 * from SAP itself. Each public call copies the connection settings from a DatabaseInfo into a
 * BapiMetaHelper and sends it through Post. The reply is then unwrapped in two steps, because the
 * body is a JSON string whose text is itself JSON. If that inner text is not JSON, it is taken as
 * the service's error message and thrown. BapiMetaHelper is the shape of both the request and the
 * reply.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SAP.Middleware.Connector;
using Selmerel.Core;

namespace Sap.Ado.Net
{
    public class BapiHelper
    {
        /// <summary>
        /// Unlike LoadFunction, the reply carries the data object as bytes plus the meta that
        /// describes them; both are needed, since CDataObjectSerializer.Read decodes the bytes
        /// against that meta.
        /// </summary>
        public static CDataObject BuildCDataObject(MetaObject outboundMeta, string bapiFunctionName, DatabaseInfo dbInfo)
        {
            BapiMetaHelper record = new BapiMetaHelper
            {
                MetaObject = outboundMeta,
                SapBapiFunctionName = bapiFunctionName,
                SapRfcConfiguration = new SapRfcConfiguration
                {
                    AppServerHost = dbInfo.Server,
                    User = dbInfo.User,
                    Password = dbInfo.Password,
                    SystemNumber = dbInfo.SystemNumber,
                    SystemID = dbInfo.SystemID,
                    Client = dbInfo.Client,
                    DestinationName = dbInfo.DestinationName
                }
            };

            // The first deserialization turns the quoted JSON string in the body into its text;
            // that text is checked and parsed a second time below.
            string response = JsonConvert.DeserializeObject<string>(Post("https://localhost:44353/api/values/Meta2", record));
            if (!ValidateJSON(response))
            {
                throw new Exception(response);
            }
            else
            {
                BapiMetaHelper outputRecord = JsonConvert.DeserializeObject<BapiMetaHelper>(response);
                return CDataObjectSerializer.Read(outputRecord.Bytes, outputRecord.MetaObject);
            }
        }

        /// <summary>
        /// Sends no meta, so the service describes the function from its name alone; the other
        /// overload posts a caller's meta to a different endpoint.
        /// </summary>
        public static SapBapiFunction LoadFunction(DatabaseInfo dbInfo, string bapiFunctionName)
        {
            var uri = "https://localhost:44353/api/Values";
            return GetBapiFunction(null, bapiFunctionName, dbInfo, uri);
        }

        public static SapBapiFunction LoadFunction(MetaObject metaObject, string bapiFunctionName,DatabaseInfo dbInfo)
        {
            string uri = "https://localhost:44353/api/Values/Meta";
            return GetBapiFunction(metaObject, bapiFunctionName, dbInfo, uri);
        }

        /// <summary>
        /// Shared by both LoadFunction overloads: the uri picks the endpoint, and a null metaObject
        /// is sent as it is.
        /// </summary>
        public static SapBapiFunction GetBapiFunction(MetaObject metaObject, string bapiFunctionName,DatabaseInfo dbInfo, string uri)
        {
            BapiMetaHelper record = new BapiMetaHelper
            {
                MetaObject = metaObject,
                SapBapiFunctionName = bapiFunctionName,
                SapRfcConfiguration = new SapRfcConfiguration
                {
                    AppServerHost = dbInfo.Server,
                    User = dbInfo.User,
                    Password = dbInfo.Password,
                    SystemNumber = dbInfo.SystemNumber,
                    SystemID = dbInfo.SystemID,
                    Client = dbInfo.Client,
                    DestinationName = dbInfo.DestinationName

                }
            };

            // A missing server is rejected before any request is made, with an exception that
            // carries no message.
            if (record.SapRfcConfiguration.AppServerHost == null)
                throw new Exception();

            string response = JsonConvert.DeserializeObject<string>(Post(uri, record));
            if (!ValidateJSON(response))
            {
                throw new Exception(response);
            }
            else
            {
                return JsonConvert.DeserializeObject<SapBapiFunction>(response);
            }
        }

        public static string Post(string uri, BapiMetaHelper record)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                httpWebRequest.Method = "POST";

                // Ignoring reference loops and tagging objects with reference ids lets a meta
                // graph with shared or back-pointing nodes serialize without failing.
                string jsonSerializer = JsonConvert.SerializeObject(record, Formatting.Indented, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    MaxDepth = 8,
                });

                // UTF-8 keeps every character, such as one in a password or description, intact
                // when it is sent.
                var data = Encoding.UTF8.GetBytes(jsonSerializer);

                httpWebRequest.ContentType = "application/json";
                // The length is the byte count of the UTF-8 data, not the string length; the two
                // differ for non-ASCII text, e.g. "é" is one character but two bytes.
                httpWebRequest.ContentLength = data.Length;

                var stream = httpWebRequest.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();

                //Get the response.
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                var receiveStream = httpResponse.GetResponseStream();

                // The reply is decoded with the platform's default encoding.
                var readStream = new StreamReader(receiveStream, Encoding.Default);

                var responseString = readStream.ReadToEnd();

                readStream.Close();
                receiveStream.Close();
                httpResponse.Close();
               
                return responseString;              
            }
            catch (Exception ex)
            {             
                // Every failure, HTTP errors included, surfaces as a plain Exception holding only
                // the message; the original type and inner exception are not kept, so callers
                // cannot catch WebException here.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Any well-formed JSON token counts, a bare number or quoted string included, e.g. "42"
        /// returns true; only a JsonReaderException gives false, and other exceptions propagate.
        /// </summary>
        public static bool ValidateJSON(string s)
        {
            try
            {
                JToken.Parse(s);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

       
    }

    [Serializable]
    [DataContract]
    public class BapiMetaHelper
    {
        [DataMember]
        public MetaObject MetaObject { get; set; }
        [DataMember]
        public byte[] Bytes { get; set; }
        [DataMember]
        public SapRfcConfiguration SapRfcConfiguration { get; set; }
        [DataMember]
        public string SapBapiFunctionName { get; set; }
    }
}
