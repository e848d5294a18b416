/*
 * Merges the settings of a named shared API connection into a REST item. Authentication, base URL,
 * timeout and the client-certificate flag are copied from the connection, and the item's parameter
 * list is rebuilt against the connection's parameters. The connection is found through the
 * designer's document context when one is given, and through the project controller otherwise.
 * RestParameters stays the item's own list until a connection is found.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class RestSharedConnectionHandler
{

    private readonly IFlowContext DesignerContext;
    private readonly DataflowItemDataRestOpenApi ItemData;
    private RestApiConnectInfo _apiConnectInfo;

    public RestSharedConnectionHandler(DataflowItemDataRestOpenApi itemData, IFlowContext designerContext)
    {
        ItemData = itemData;
        DesignerContext = designerContext;
        RestParameters = itemData.RestParameters;
    }
    public Core.RestApi.OAuthTokenParam AuthInfo { get; private set; }
    public int TimeoutMilliseconds { get; private set; }
    public string BaseUrl { get; private set; }
    public bool AddClientCertificates { get; private set; }
    public RestParameterPropertiesList RestParameters { get; private set; }

    public void ExtractSharedConnectionProperties()
    {
        if (string.IsNullOrEmpty(ItemData.SharedConnectionName))
            return;

        if (ApiConnectInfo == null)
            return;

        AuthInfo = ApiConnectInfo.AuthenticationInfo;

        // Only the connection's parameters located in the URL are passed with its base URL to form
        // BaseUrl.
        var urlComponents = RestApiHelper.GetUrlParametersFromApiBaseUrl(ApiConnectInfo.BaseUrl, ApiConnectInfo.Parameters.Where(x => x.ParameterType == RestParameterLocationType.Url));

        BaseUrl = urlComponents;
        TimeoutMilliseconds = ApiConnectInfo.Timeout;
        AddClientCertificates = ApiConnectInfo.AddClientCertificates;

        UpdateRestParameters();
    }

    public void UpdateRestParameters()
    {
        if (ApiConnectInfo == null) return;

        //Avoid modifying the ItemData data.
        RestParameters = ItemData.RestParameters.CloneWithXmlSerialization();

        //Remove shared connection parameters not in the updated connection.
        RestParameters.RemoveAll(p => p.IsSharedConnectionParameter && !ApiConnectInfo.Parameters.Contains(p.Name));

        //Update shared connection parameters with changes from the API connection.
        var restParams = RestParameters.ToDictionary(p => p.Name);
        // restParams is keyed by name, so duplicate names in the list would make ToDictionary
        // throw. A matched parameter always takes the connection's location, but keeps its own
        // value and data type when OverrideInheritedParameter is set.
        foreach (var apiconparam in ApiConnectInfo.Parameters)
        {
            if (restParams.TryGetValue(apiconparam.Name, out var param))
            {
                //Update the property bag parameter to have the latest values from the connection.
                param.IsSharedConnectionParameter = true;
                param.ParameterType = apiconparam.ParameterType;

                if (!param.OverrideInheritedParameter)
                {
                    param.Value = apiconparam.Value;
                    param.DataType = apiconparam.DataType;
                }
            }
            else
            {
                //API connection has a new parameter not previously defined in the dataflow item, so add it.
                RestParameters.Add(new RestParameterProperties()
                {
                    Name = apiconparam.Name,
                    ParameterType = apiconparam.ParameterType,
                    DataType = apiconparam.DataType,
                    IsSharedConnectionParameter = true,
                    Value = apiconparam.Value
                });
            }
        }
    }

    private RestApiConnectInfo ApiConnectInfo
    {
        get
        {
            // A found connection is cached. A null result is not cached, so the next access looks
            // it up again.
            if (_apiConnectInfo != null)
            {
                return _apiConnectInfo;
            }

            // With a designer context, only names in the document's connection map resolve, and
            // any other name leaves the result null.
            if (DesignerContext == null)
            {
                _apiConnectInfo = JaldaLinContext.ProjectController?.GetApiSharedConnection(ItemData.SharedConnectionName);
            }
            else if (DesignerContext.DocumentContext.RestApiConnections.ContainsKey(ItemData.SharedConnectionName))
            {
                _apiConnectInfo = (DesignerContext.DocumentContext.RestApiConnections[ItemData.SharedConnectionName])?.ApiConnectInfo;
            }

            return _apiConnectInfo;
        }
    }
}
