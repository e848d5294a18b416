/*
 * Defines and fills the ResponseInfo record that describes an HTTP response. BuildMetaObject turns
 * RestResponseLayoutOptions into a meta with optional elements and an optional Headers child.
 * BuildDataObject builds that meta from the same options and sets values under the same element
 * names, so the two must stay in step. An error-handler variant uses a fixed option set and takes
 * its values from arguments instead of a response. The static readers at the end pull status code,
 * content type and body back out of such a record.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.Transfer;
using RestSharp;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.DataTransfer.REST
{
    public static class ResponseMetaHandler
    {
        public const string STR_RawRequest = "RawRequest";

        public static MetaObject BuildErrorHandlerMetaObject()
        {
            // A fixed set: content, length, type, status code and description; URL, raw bytes,
            // encoding, headers and raw request are left out.
            return BuildMetaObject(new RestResponseLayoutOptions()
            {
                IncludeContentAsString = true,
                IncludeContentLength = true,
                IncludeContentType = true,
                IncludeStatusCode = true,
                IncludeHttpStatusDescription = true
            });
        }

        /// <summary>
        /// Body must not be null because its Length is read.
        /// </summary>
        public static RecordObject BuildErrorDataObject(HttpStatusCode statusCode, string body, string contentType)
        {
            MetaObject meta = BuildErrorHandlerMetaObject();

            RecordObject objData = new RecordObject(meta);
            // The status code is stored as its number; for example NotFound is stored as 404.
            objData.SetValue("HttpStatusCode", (int)statusCode);
            objData.SetValue("HttpStatusDescription", EnumProcessor.GetDescription(typeof(HttpStatusCode), statusCode));
            objData.SetValue("Content", body);
            objData.SetValue("ContentType", contentType);
            // The length is counted in characters of the string, not in encoded bytes.
            objData.SetValue("ContentLength", body.Length);
            return objData;
        }

        public static RecordObject BuildDataObject(RestResponse response, DataflowItemDataRestBase rest)
        {
            var options = rest.ResponseLayoutOptions;

            // The IsCachedResponse field exists only for DataflowItemDataRestOpenApi items with
            // EnableEtags set.
            bool hasEtagField = GetHasEtagField(rest);

            var meta = BuildMetaObject(options, hasEtagField);
            var objData = new RecordObject(meta);

            if (options.IncludeResponseUrl)
            {
                // A response with no URI stores null here.
                objData.SetValue("ResponseUrl", response.ResponseUri?.AbsoluteUri);
            }

            if (options.IncludeStatusCode)
            {
                objData.SetValue("HttpStatusCode", (int)response.StatusCode);
            }

            if (options.IncludeHttpStatusDescription)
            {
                objData.SetValue("HttpStatusDescription", response.StatusDescription);
            }

            if (options.IncludeContentAsString)
            {
                objData.SetValue("Content", response.Content);
            }

            if (options.IncludeRawBytes)
            {
                objData.SetValue("RawBytes", response.RawBytes);
            }

            if (options.IncludeContentType)
            {
                objData.SetValue("ContentType", response.ContentType);
            }

            if (options.IncludeContentLength)
            {
                objData.SetValue("ContentLength", GetContentLength(response));
            }

            if (options.IncludeContentEncoding)
            {
                // The encoding collection is stored as RestSharp returns it, not joined into one
                // string as ResponseContent does.
                objData.SetValue("ContentEncoding", response.ContentEncoding);
            }

            if (hasEtagField)
            {
                // A record built from a live response is always marked as not cached.
                objData.SetValue("IsCachedResponse", false);
            }

            if (options.IncludeResponseHeaders)
            {
                // The Headers child needed by AddResponseHeaders exists because BuildMetaObject
                // adds it under the same IncludeResponseHeaders option.
                AddResponseHeaders(response, objData, meta);
            }

            return objData;
        }

        private static bool GetHasEtagField(DataflowItemDataRestBase rest)
        {
            var source = rest as DataflowItemDataRestOpenApi;
            return source != null && source.EnableEtags;
        }

        private static long GetContentLength(RestResponse response)
        {
            // RestSharp reports no length when no length header was sent; only then is the length
            // taken from the string, in characters rather than bytes. A blank body with no header
            // gives -1.
            if (response.ContentLength != null || string.IsNullOrWhiteSpace(response.Content))
                return response.ContentLength ?? -1;

            // For example, a body "héllo" with no length header gives 5, although UTF-8 encodes it
            // in 6 bytes.
            return response.Content.Length;
        }

        private static void AddResponseHeaders(RestResponse response, RecordObject responseObj,
            MetaObject responseMetaObj)
        {
            // The same child index is used on the meta and on the record, which relies on the
            // record's children lining up with the meta's.
            var headersIndex = responseMetaObj.GetChildIndex("Headers");
            var headersMeta = responseMetaObj.Children[headersIndex];

            // One Name/Value record is added per header, response headers first and content
            // headers after. Repeated header names stay as separate entries.
            foreach (var header in response.Headers.Concat(response.ContentHeaders ?? []))
            {
                var objHeader = new RecordObject(headersMeta);
                objHeader.SetValue("Name", header.Name);
                objHeader.SetValue("Value", header.Value);
                responseObj.Children[headersIndex].Add(objHeader);
            }
        }

        internal static MetaObject BuildHeaderMetaObject(List<string> responseHeaders)
        {
            // Unlike the Name/Value child in BuildMetaObject, this gives one string element per
            // header name, in list order.
            var headers = new MetaObject("Headers");

            foreach (var header in responseHeaders)
            {
                headers.AddElement(header, DataType.String);
            }

            return headers;
        }

        internal static MetaObject BuildMetaObject(RestResponseLayoutOptions responseLayoutOptions,
            bool enableEtags = false, bool canInbound = true)
        {
            // Element order follows the option checks below. ContentLength and IsCachedResponse
            // are created as String but then set to Integer and Boolean. canInbound controls
            // writability only for URL, status code, description and length, and IsCachedResponse
            // is always read-only.
            var meta = new MetaObject("ResponseInfo");

            if (responseLayoutOptions.IncludeResponseUrl)
            {
                meta.Elements.Add(new MetaElement("ResponseUrl", DataType.String)
                {
                    DataType = DataType.String,
                    CanWrite = canInbound
                });
            }

            if (responseLayoutOptions.IncludeStatusCode)
            {
                meta.Elements.Add(new MetaElement("HttpStatusCode", DataType.String)
                {
                    DataType = DataType.String,
                    CanWrite = canInbound
                });
            }

            if (responseLayoutOptions.IncludeHttpStatusDescription)
            {
                meta.Elements.Add(new MetaElement("HttpStatusDescription", DataType.String)
                {
                    DataType = DataType.String,
                    CanWrite = canInbound
                });
            }

            if (responseLayoutOptions.IncludeContentAsString)
            {
                meta.AddElement("Content", DataType.String);
            }

            if (responseLayoutOptions.IncludeRawBytes)
            {
                meta.AddElement("RawBytes", DataType.ByteArray);
            }

            if (responseLayoutOptions.IncludeContentType)
            {
                meta.AddElement("ContentType", DataType.String);
            }

            if (responseLayoutOptions.IncludeContentLength)
            {
                meta.Elements.Add(new MetaElement("ContentLength", DataType.String)
                {
                    DataType = DataType.Integer,
                    CanWrite = canInbound
                });
            }

            if (responseLayoutOptions.IncludeContentEncoding)
            {
                meta.AddElement("ContentEncoding", DataType.String);
            }

            if (enableEtags)
            {
                meta.Elements.Add(new MetaElement("IsCachedResponse", DataType.String)
                {
                    DataType = DataType.Boolean,
                    CanWrite = false
                });
            }

            if (responseLayoutOptions.IncludeResponseHeaders)
            {
                // A single Name/Value shape is used for every header, so any number of headers
                // fits as child records.
                var metaObj = new MetaObject("Headers");
                metaObj.AddElement("Name", DataType.String);
                metaObj.AddElement("Value", DataType.String);

                meta.Children.Add(metaObj);
            }

            // Declared here but filled later, by ResponseContent.SetRawRequest, which checks for
            // this element.
            if (responseLayoutOptions.IncludeRawRequest)
                meta.AddElement(STR_RawRequest, DataType.String);

            return meta;
        }

        /// <summary>
        /// Readers of a ResponseInfo record, for writing a published endpoint's HTTP response. A
        /// response info with no status code value answers 200 OK.
        /// </summary>
        public static HttpStatusCode GetHttpStatusCode(RecordObject responseInfo)
        {
            // Any value Convert.ToInt32 accepts works, so both an int 404 and a string "404" give
            // NotFound.
            var value = responseInfo.GetValue("HttpStatusCode");
            return value == null ? HttpStatusCode.OK : (HttpStatusCode)Convert.ToInt32(value);
        }

        public static string GetResponseContentType(RecordObject responseInfo)
        {
            // Returns null when the record has no ContentType value.
            return responseInfo.GetValue("ContentType")?.ToString();
        }

        public static string GetStringContent(RecordObject responseInfo)
        {
            return responseInfo.GetValue("Content")?.ToString();
        }

        internal static void DisableWriting(MetaObject meta, bool useBodyText)
        {
            // When useBodyText is true nothing changes; otherwise every top-level element becomes
            // read-only, and elements of child objects such as Headers are left as they are.
            if (!useBodyText)
                meta.Elements.ForEach(x => x.CanWrite = false);
        }
    }
}
