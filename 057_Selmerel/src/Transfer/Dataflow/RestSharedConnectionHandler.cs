/*
 * Copies settings from a named shared REST API connection onto one OpenAPI REST item:
 * authentication, base URL with URL parameters applied, timeout, client-certificate flag and a
 * merged parameter list. The connection is looked up in the designer's document context when one
 * was given, otherwise through the global project controller. ExtractSharedConnectionProperties
 * does nothing without a connection name or a found connection; UpdateRestParameters can be called
 * on its own to refresh only the parameters. Until either runs, RestParameters is the item's own
 * list.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    ///     This class serves as a hub or handler for shared connection objects.
    ///     The class contains all properties that must be used when making web service calls:
    ///       - AuthInfo (credentials)
    ///       - BaseUrl
    ///       - TimeoutMilliseconds
    ///     Due to all components using a shared connection object of different kind,
    ///     the class is used to extract/fetch the connection properties from the object
    ///     and set all required properties of the corresponding component via shared connection.
    /// </summary>
    public class RestSharedConnectionHandler
    {
        public Selmerel.Core.RestApi.OAuthTokenParam AuthInfo { get; private set; }
        public int TimeoutMilliseconds { get; private set; }
        public string BaseUrl { get; private set; }
        public bool AddClientCertificates { get; private set; }
        public RestParameterPropertiesList RestParameters { get; private set; }

        private readonly IFlowContext DesignerContext;
        private readonly DataflowItemDataRestOpenApi ItemData;

        public RestSharedConnectionHandler(DataflowItemDataRestOpenApi itemData, IFlowContext designerContext)
        {
            ItemData = itemData;
            DesignerContext = designerContext;

            // Starts as the item's own parameter list until UpdateRestParameters replaces it.
            RestParameters = itemData.RestParameters;
        }

        public void ExtractSharedConnectionProperties()
        {
            if (string.IsNullOrEmpty(ItemData.SharedConnectionName))
                return;

            var connInfo = GetApiConnectInfo();
            if (connInfo == null)
                return;

            AuthInfo = connInfo.AuthenticationInfo;
            // Only parameters located in the URL are passed to the helper together with the
            // connection's base URL.
            BaseUrl = RestApiHelper.GetUrlParametersFromApiBaseUrl(connInfo.BaseUrl, connInfo.Parameters.Where(x => x.ParameterType == RestParameterLocationType.Url));
            TimeoutMilliseconds = connInfo.Timeout;
            AddClientCertificates = connInfo.AddClientCertificates;
            UpdateRestParameters();
        }

        public void UpdateRestParameters()
        {
            var connInfo = GetApiConnectInfo();
            if (connInfo == null)
                return;

            // Works on a clone so the item's stored parameters stay untouched; parameters marked
            // as shared are dropped when the connection's parameters no longer contain their name.
            RestParameters = ItemData.RestParameters.CloneWithXmlSerialization();
            RestParameters.RemoveAll(p => p.IsSharedConnectionParameter && !connInfo.Parameters.Contains(p.Name));

            // A same-named item parameter (first exact match) is marked shared and takes the
            // connection's location, and also its value and type unless the item overrides them.
            // Connection parameters without a match are appended as new shared parameters.
            foreach (var param in connInfo.Parameters)
            {
                var restParam = RestParameters.FirstOrDefault(x => x.Name == param.Name);
                if (restParam != null)
                {
                    restParam.IsSharedConnectionParameter = true;
                    restParam.ParameterType = param.ParameterType;
                    if (!restParam.OverrideInheritedParameter)
                    {
                        restParam.Value = param.Value;
                        restParam.DataType = param.DataType;
                    }
                    continue;
                }

                RestParameters.Add(new RestParameterProperties
                {
                    Name = param.Name,
                    ParameterType = param.ParameterType,
                    DataType = param.DataType,
                    IsSharedConnectionParameter = true,
                    Value = param.Value
                });
            }
        }

        /// <summary>
        /// Returns null when the connection is not found; without a designer context the result
        /// depends on the project controller, which may itself be null.
        /// </summary>
        private RestApiConnectInfo GetApiConnectInfo()
        {
            RestApiConnectInfo connInfo = null;
            if (DesignerContext == null)
            {
                connInfo = JaldaLinContext.ProjectController?.GetApiSharedConnection(ItemData.SharedConnectionName);
            }
            else if (DesignerContext.DocumentContext.RestApiConnections.ContainsKey(ItemData.SharedConnectionName))
            {
                connInfo = DesignerContext.DocumentContext.RestApiConnections[ItemData.SharedConnectionName]?.ApiConnectInfo;
            }

            return connInfo;
        }
    }
}
