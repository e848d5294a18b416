/*
 * Builds the metadata layouts and record objects that describe an incoming endpoint request and an
 * outgoing REST response. RequestMetaHandler assembles a RequestInfo layout whose advanced fields
 * and referenced User object depend on IShowRequestInfoMeta flags. It then fills a RecordObject
 * from the request using the same flags, so values and elements line up. ResponseMetaHandler turns
 * RestResponseLayoutOptions into a ResponseInfo layout and copies the matching parts of a
 * RestSharp response into it, including one Name/Value row per header. Error responses use a fixed
 * five-field layout built the same way.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using RestResponseLayoutOptions = Selmerel.DataTransfer.REST.RestResponseLayoutOptions;
using Selmerel.Transfer.Dataflow;
using RestSharp;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal static class RequestMetaHandler
    {
        /// <summary>
        /// Runs once before the class is first used. It assigns STR_ResquestInfo before reading it,
        /// then builds RequestMeta, a fixed layout with BodyText and RequestID that is separate
        /// from the flag-driven layout of GetRequestInfo.
        /// </summary>
        static RequestMetaHandler()
        {
            STR_ResquestInfo = "RequestInfo";
            var requestInfo = new MetaObject(STR_ResquestInfo);
            requestInfo.AddElement(STR_ContentType, DataType.String);
            requestInfo.AddElement(STR_RawBodyText, DataType.String);
            requestInfo.AddElement("RequestURL", DataType.String);
            requestInfo.AddElement("HTTPMethod", DataType.String);
            requestInfo.AddElement(STR_Time, DataType.String);
            requestInfo.AddElement(STR_IPAddress, DataType.String);
            requestInfo.AddElement(STR_ApplicationName, DataType.String);
            requestInfo.AddElement("RequestID", DataType.Guid);
            RequestMeta = requestInfo;
        }

        public static MetaObject RequestMeta { get; private set; }

        /// <summary>
        /// Not a constant, so it holds no value until the static constructor assigns it.
        /// </summary>
        public static string STR_ResquestInfo;
        public const string STR_RawBodyText = "BodyText";
        public const string STR_ContentType = "ContentType";
        public const string STR_Time = "RequestTime";

        public const string STR_IPAddress = "IPAddress";

        public const string STR_ApplicationName = "ApplicationName";

        public static RecordObject BuildDataObject(IEndpointRequest serviceContext, IShowRequestInfoMeta requestInfoMeta)
        {
            // The meta comes from GetRequestInfo with the same flags tested below, so each value
            // set has a matching element, and user data is attached only when the User object was
            // referenced.
            var obj = new RecordObject(GetRequestInfo(requestInfoMeta));

            SetBasicFieldValues(obj, serviceContext);

            if (requestInfoMeta.ShowAdvanceRequestInfoFields)
                SetAdvanceFields(obj, serviceContext);

            if (requestInfoMeta.ShowUserContextFields)
                obj.SetReferenced(SetUserRecord(serviceContext));
            return obj;
        }

        private static void SetBasicFieldValues(RecordObject obj, IEndpointRequest serviceContext)
        {
            // Url and QueryString are joined as they are, e.g. "/api/orders" and "?id=5" give
            // "/api/orders?id=5".
            obj.SetValue("RequestURL", serviceContext.Url + serviceContext.QueryString);
            obj.SetValue("HTTPMethod", serviceContext.Method);
            obj.SetValue("Content", serviceContext.RequestData);
            obj.SetValue(STR_ContentType, serviceContext.RequestContentType);
            obj.SetValue("ContentLength", serviceContext.ContentLength);
            obj.SetValue(STR_Time, serviceContext.Time);
            // UserName is null when the request has no current user.
            obj.SetValue("UserName", serviceContext.CurrentUser?.UserName);
        }

        private static void SetAdvanceFields(RecordObject obj, IEndpointRequest serviceContext)
        {
            obj.SetValue("RequestID", serviceContext.RequestId);
            obj.SetValue("IsHTTPS", serviceContext.IsHttps);
            obj.SetValue(STR_IPAddress, serviceContext.IPAddress);
            obj.SetValue("Connection", serviceContext.Connection);
            obj.SetValue("LocalIPAddress", serviceContext.LocalIPAddress);
            obj.SetValue("LocalPort", serviceContext.LocalPort);
            obj.SetValue("Protocol", serviceContext.Protocol);
            obj.SetValue("RemotePort", serviceContext.RemotePort);
            obj.SetValue("Scheme", serviceContext.Scheme);
            obj.SetValue(STR_ApplicationName, serviceContext.ApplicationName);
        }

        private static IDataObject SetUserRecord(IEndpointRequest serviceContext)
        {
            // A fresh User layout is built for each call, with the same shape as the one
            // GetRequestInfo references.
            var userMeta = BuildUserInfo();
            var userData = new RecordObject(userMeta);
            // Every user value is null when CurrentUser is null, so a request without a user still
            // gets a User record with empty fields.
            userData.SetValue("FirstName", serviceContext.CurrentUser?.FirstName);
            userData.SetValue("LastName", serviceContext.CurrentUser?.LastName);
            userData.SetValue("MiddleName", serviceContext.CurrentUser?.MiddleName);
            userData.SetValue("EmailAddress", serviceContext.CurrentUser?.EmailAddress);
            userData.SetValue("EmailConfirmed", serviceContext.CurrentUser?.EmailConfirmed);
            userData.SetValue("IsLockedOut", serviceContext.CurrentUser?.IsLockedOut);

            return userData;
        }

        internal static IMetaObject GetRequestInfo(IShowRequestInfoMeta requestItemData)
        {
            // Element order is fixed: the seven basic fields, then the ten advanced ones. The User
            // object is added as a referenced object, not as elements.
            var meta = new MetaObject(STR_ResquestInfo);
            AddBasicFields(meta);

            if (requestItemData.ShowAdvanceRequestInfoFields)
            {
                AddAdvancedFields(meta);
            }

            if (requestItemData.ShowUserContextFields)
            {
                AddUserContextFields(meta);
            }

            return meta;
        }

        private static void AddUserContextFields(MetaObject meta)
        {
            MetaObject userMeta = BuildUserInfo();
            meta.Referenced.Add(userMeta);
        }

        private static void AddBasicFields(MetaObject requestMeta)
        {
            requestMeta.AddElement("RequestURL", DataType.String);
            requestMeta.AddElement("HTTPMethod", DataType.String);
            requestMeta.AddElement("Content", DataType.String);
            requestMeta.AddElement(STR_ContentType, DataType.String);
            requestMeta.AddElement("ContentLength", DataType.Integer);
            requestMeta.AddElement(STR_Time, DataType.String);
            requestMeta.AddElement("UserName", DataType.String);
        }

        private static void AddAdvancedFields(MetaObject requestMeta)
        {
            requestMeta.AddElement("RequestID", DataType.Guid);
            requestMeta.AddElement("IsHTTPS", DataType.Boolean);
            requestMeta.AddElement(STR_IPAddress, DataType.String);
            requestMeta.AddElement("Connection", DataType.String);
            requestMeta.AddElement("LocalIPAddress", DataType.String);
            requestMeta.AddElement("LocalPort", DataType.Integer);
            requestMeta.AddElement("Protocol", DataType.String);
            requestMeta.AddElement("RemotePort", DataType.Integer);
            requestMeta.AddElement("Scheme", DataType.String);
            requestMeta.AddElement(STR_ApplicationName, DataType.String);
        }

        internal static MetaObject BuildUserInfo()
        {
            var userMeta = new MetaObject("User");
            userMeta.AddElement("FirstName", DataType.String);
            userMeta.AddElement("MiddleName", DataType.String);
            userMeta.AddElement("LastName", DataType.String);
            userMeta.AddElement("EmailAddress", DataType.String);
            userMeta.AddElement("EmailConfirmed", DataType.Boolean);
            userMeta.AddElement("IsLockedOut", DataType.Boolean);

            return userMeta;
        }
    }

    public static class ResponseMetaHandler
    {
        public const string STR_RawRequest = "RawRequest";

        static ResponseMetaHandler()
        { }

        /// <summary>
        /// Layout for error responses: status code, status description, content, content type and
        /// content length, without a URL or headers.
        /// </summary>
        public static MetaObject BuildErrorHandlerMetaObject()
        {
            return BuildMetaObject(new RestResponseLayoutOptions
            {
                IncludeContentAsString = true,
                IncludeContentLength = true,
                IncludeContentType = true,
                IncludeStatusCode = true,
                IncludeHttpStatusDescription = true
            });
        }

        public static RecordObject BuildErrorDataObject(System.Net.HttpStatusCode statusCode, string body, string contentType)
        {
            var meta = BuildErrorHandlerMetaObject();
            var data = new RecordObject(meta);
            // The status is stored as its number, e.g. NotFound as 404, and the description comes
            // from the enum value's description through EnumProcessor.
            data.SetValue("HttpStatusCode", (int)statusCode);
            data.SetValue("HttpStatusDescription", EnumProcessor.GetDescription(typeof(System.Net.HttpStatusCode), statusCode));
            data.SetValue("Content", body);
            data.SetValue("ContentType", contentType);
            // body must be non-null because its Length is read; the value counts characters, not
            // bytes.
            data.SetValue("ContentLength", body.Length);
            return data;
        }

        public static RecordObject BuildDataObject(RestSharp.RestResponse response, DataflowItemDataRestBase rest)
        {
            // Each value is written only when its flag is set. This mirrors the elements
            // BuildMetaObject creates from the same options, so no value targets a missing
            // element.
            var layout = rest.ResponseLayoutOptions;
            // ETag support is on only for a DataflowItemDataRestOpenApi item with EnableEtags set.
            // A response read here is always marked as not cached.
            var enableEtags = GetHasEtagField(rest);
            var meta = BuildMetaObject(layout, enableEtags);
            var data = new RecordObject(meta);

            if (layout.IncludeResponseUrl)
                data.SetValue("ResponseUrl", response.ResponseUri?.AbsoluteUri);

            if (layout.IncludeStatusCode)
                data.SetValue("HttpStatusCode", (int)response.StatusCode);

            if (layout.IncludeHttpStatusDescription)
                data.SetValue("HttpStatusDescription", response.StatusDescription);

            if (layout.IncludeContentAsString)
                data.SetValue("Content", response.Content);

            if (layout.IncludeRawBytes)
                data.SetValue("RawBytes", response.RawBytes);

            if (layout.IncludeContentType)
                data.SetValue("ContentType", response.ContentType);

            if (layout.IncludeContentLength)
                data.SetValue("ContentLength", GetContentLength(response));

            if (layout.IncludeContentEncoding)
                data.SetValue("ContentEncoding", response.ContentEncoding);

            if (enableEtags)
                data.SetValue("IsCachedResponse", false);

            if (layout.IncludeResponseHeaders)
                AddResponseHeaders(response, data, meta);

            return data;
        }

        private static bool GetHasEtagField(DataflowItemDataRestBase rest)
        {
            return (rest is DataflowItemDataRestOpenApi { EnableEtags: true });
        }

        private static long GetContentLength(RestSharp.RestResponse response)
        {
            // RestSharp reports an unknown length as null; it counts as -1 here.
            var contentLength = response.ContentLength ?? -1;
            // A reported length, including 0, is returned as is, and an unknown length with blank
            // content stays -1. Otherwise the content's character count is used: for example,
            // ContentLength null with Content {"a":1} gives 7.
            if (contentLength != -1 || string.IsNullOrWhiteSpace(response.Content))
                return contentLength;

            return response.Content.Length;
        }

        private static void AddResponseHeaders(RestSharp.RestResponse response, RecordObject responseObj, MetaObject responseMetaObj)
        {
            // Record children are indexed in the same order as meta children, so the Headers index
            // found in the meta also selects the record's header collection. BuildMetaObject adds
            // Headers whenever IncludeResponseHeaders is set.
            int index = responseMetaObj.GetChildIndex("Headers");
            var headers = responseMetaObj.Children[index];
            foreach (var header in response.Headers)
            {
                // One row is added per response header, so a repeated header name gives separate
                // rows.
                var headerObj = new RecordObject(headers);
                headerObj.SetValue("Name", header.Name);
                headerObj.SetValue("Value", header.Value);
                responseObj.Children[index].Add(headerObj);
            }
        }

        internal static MetaObject BuildHeaderMetaObject(List<string> responseHeaders)
        {
            // Unlike the Name/Value rows of BuildMetaObject, this shape has one string element per
            // header name, e.g. ETag and Date give elements ETag and Date.
            var headers = new MetaObject("Headers");
            foreach (var responseHeader in responseHeaders)
            {
                headers.AddElement(responseHeader, DataType.String);
            }

            return headers;
        }

        internal static MetaObject BuildMetaObject(RestResponseLayoutOptions responseLayoutOptions, bool enableEtags = false, bool canInbound = true)
        {
            var meta = new MetaObject("ResponseInfo");
            // canInbound sets CanWrite only on ResponseUrl, HttpStatusCode, HttpStatusDescription
            // and ContentLength; elements added through AddElement keep whatever writability that
            // method gives them.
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
                // The object initializer overrides the data type passed to the constructor, so
                // ContentLength ends up as Integer.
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
                // IsCachedResponse becomes Boolean in the same way and is always read-only,
                // whatever canInbound is.
                meta.Elements.Add(new MetaElement("IsCachedResponse", DataType.String)
                {
                    DataType = DataType.Boolean,
                    CanWrite = false
                });
            }

            if (responseLayoutOptions.IncludeResponseHeaders)
            {
                // Headers is a child object of Name/Value pairs, which AddResponseHeaders fills
                // with one row per header.
                var headers = new MetaObject("Headers");
                headers.AddElement("Name", DataType.String);
                headers.AddElement("Value", DataType.String);
                meta.Children.Add(headers);
            }

            if (responseLayoutOptions.IncludeRawRequest)
            {
                meta.AddElement(STR_RawRequest, DataType.String);
            }

            return meta;
        }

        internal static void DisableWriting(MetaObject meta, bool useBodyText)
        {
            // With useBodyText false, every top-level element becomes read-only, while child
            // objects such as Headers keep their elements as they are; with true, the meta is left
            // unchanged.
            if (!useBodyText)
                meta.Elements.ForEach(x => x.CanWrite = false);
        }
    }
}
