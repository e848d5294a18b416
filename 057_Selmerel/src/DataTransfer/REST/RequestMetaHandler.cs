/*
 * Describes and fills the request-information record exposed to dataflows for an incoming endpoint
 * request. GetRequestInfo builds a layout of basic fields. It adds advanced fields and a
 * referenced User layout when the item's flags ask for them. BuildDataObject creates a record on
 * that layout and sets values from the endpoint request under the same flags. The names used by
 * the setters must match the ones added by the builders, so both sides change together.
 * RequestMeta is a separate static layout, built once with its own fixed field set.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.REST
{
    internal static class RequestMetaHandler
    {
        public const string STR_RawBodyText = "BodyText";
        public const string STR_ContentType = "ContentType";
        public const string STR_Time = "RequestTime";
        public const string STR_IPAddress = "IPAddress";
        public const string STR_ApplicationName = "ApplicationName";
        /// <summary>
        /// The layout name shared by the static RequestMeta and every per-request layout built by
        /// GetRequestInfo.
        /// </summary>
        public static string STR_ResquestInfo = "RequestInfo";
        
        /// <summary>
        /// Runs once per process. The resulting layout includes "BodyText", which per-request
        /// layouts lack, and omits fields such as "Content" and "UserName" that they have.
        /// </summary>
        static RequestMetaHandler()
        {
            var value = new MetaObject(STR_ResquestInfo);
            value.AddElement(STR_ContentType, DataType.String);
            value.AddElement(STR_RawBodyText, DataType.String);
            value.AddElement("RequestURL", DataType.String);
            value.AddElement("HTTPMethod", DataType.String);
            value.AddElement(STR_Time, DataType.String);
            value.AddElement(STR_IPAddress, DataType.String);
            value.AddElement(STR_ApplicationName, DataType.String);
            value.AddElement("RequestID", DataType.Guid);
            RequestMeta = value;
        }

        public static MetaObject RequestMeta { get; }
        
        /// <summary>
        /// Layout and values are driven by the same requestInfoMeta flags, so every value set has a
        /// matching field. With both flags false the record has the seven basic fields and no
        /// referenced user.
        /// </summary>
        public static RecordObject BuildDataObject(IEndpointRequest serviceContext, IShowRequestInfoMeta requestInfoMeta)
        {
            var requestInfo = GetRequestInfo(requestInfoMeta);
            var recordObject = new RecordObject(requestInfo);

            SetBasicFieldValues(recordObject, serviceContext);
            
            if (requestInfoMeta.ShowAdvanceRequestInfoFields)
            {
                SetAdvanceFields(recordObject, serviceContext);
            }
            
            if (requestInfoMeta.ShowUserContextFields)
            {
                // The user values sit on their own record, attached as referenced data to line up
                // with the User layout that AddUserContextFields places in Referenced.
                var userReferencedData = SetUserRecord(serviceContext);
                recordObject.SetReferenced(userReferencedData);
            }

            return recordObject;
        }


        private static void SetBasicFieldValues(RecordObject obj, IEndpointRequest serviceContext)
        {
            // The URL and query string are concatenated with no separator added.
            obj.SetValue("RequestURL", serviceContext.Url + serviceContext.QueryString);
            obj.SetValue("HTTPMethod", serviceContext.Method);
            obj.SetValue("Content", serviceContext.RequestData);
            obj.SetValue(STR_ContentType, serviceContext.RequestContentType);
            obj.SetValue("ContentLength", serviceContext.ContentLength);
            obj.SetValue(STR_Time, serviceContext.Time);
            // Null when the request has no current user.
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

        /// <summary>
        /// Every user field is null when there is no current user, but the record is still created.
        /// </summary>
        private static IDataObject SetUserRecord(IEndpointRequest serviceContext)
        {
            var userMetaObject = BuildUserInfo();
            var userObj = new RecordObject(userMetaObject);
            
            userObj.SetValue("FirstName", serviceContext.CurrentUser?.FirstName);
            userObj.SetValue("LastName", serviceContext.CurrentUser?.LastName);
            userObj.SetValue("MiddleName", serviceContext.CurrentUser?.MiddleName);
            userObj.SetValue("EmailAddress", serviceContext.CurrentUser?.EmailAddress);
            userObj.SetValue("EmailConfirmed", serviceContext.CurrentUser?.EmailConfirmed);
            userObj.SetValue("IsLockedOut", serviceContext.CurrentUser?.IsLockedOut);

            return userObj;
        }


        internal static IMetaObject GetRequestInfo(IShowRequestInfoMeta requestItemData)
        {
            var requestMeta = new MetaObject(STR_ResquestInfo);

            AddBasicFields(requestMeta);

            if (requestItemData.ShowAdvanceRequestInfoFields)
            {
                AddAdvancedFields(requestMeta);
            }

            if (requestItemData.ShowUserContextFields)
            {
                AddUserContextFields(requestMeta);
            }

            return requestMeta;
        }

        /// <summary>
        /// Builds a new User layout on each call and attaches it as a referenced object, not as
        /// plain elements.
        /// </summary>
        private static void AddUserContextFields(MetaObject meta)
        {
            var user = BuildUserInfo();
            meta.Referenced.Add(user);
        }

        /// <summary>
        /// Seven fields. ContentLength is an Integer, and everything else is a String.
        /// </summary>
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

        /// <summary>
        /// RequestID is a Guid, IsHTTPS is a Boolean, LocalPort and RemotePort are Integers, and
        /// the rest are Strings.
        /// </summary>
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

        /// <summary>
        /// Returns a new MetaObject on every call, so each request layout and user record gets its
        /// own instance.
        /// </summary>
        internal static MetaObject BuildUserInfo()
        {
            var metaObject = new MetaObject("User");

            metaObject.AddElement("FirstName", DataType.String);
            metaObject.AddElement("MiddleName", DataType.String);
            metaObject.AddElement("LastName", DataType.String);
            metaObject.AddElement("EmailAddress", DataType.String);
            metaObject.AddElement("EmailConfirmed", DataType.Boolean);
            metaObject.AddElement("IsLockedOut", DataType.Boolean);

            return metaObject;
        }
    }
}
