/*
 * Represents a shared REST API connection as a dataflow resource. It pairs a RestApiConnectInfo
 * with a record layout whose fields mirror the connection's parameters. CreateSharedConnectionInfo
 * passes the connect info through XmlConverter.CloneWithXmlSerialization, names the result after
 * this item, and wraps it for the server. BuildLayout only adds a field for each parameter the
 * layout lacks, and BuildLayoutAsync just runs it.
 */
namespace Selmerel.DataTransfer.REST;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

[FlowTemplateName("SharedRestApiConnection")]
public class DataflowItemDataSharedRestApiConnection : DataflowItemDataBase, IHasRestApiConnectInfo, IHasLayout,
    ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts, ICreatesServerSharedConnectionInfo,
    IHasCatalogArtifactType, ISharedSource, ISharedResource
{
    [Parameterize(12)]
    public string AccessToken
    {
        // Each link is null-conditional, so a missing AuthenticationInfo, Token, AccessToken or
        // Value yields null rather than throwing.
        get => ApiConnectInfo?.AuthenticationInfo?.Token?.AccessToken?.Value;
        set
        {
            // The setter does not create AuthenticationInfo or Token; when either is missing, the
            // value is dropped without any error.
            if (ApiConnectInfo?.AuthenticationInfo?.Token is null)
                return;

            ApiConnectInfo.AuthenticationInfo.Token.AccessToken.Value = value;
        }
    }

    public virtual ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.RestApi;
    public CatalogArtifactType ArtifactType => CatalogArtifactType.SharedRestApi;

    public ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied)
    {
        var connection = XmlConverter.CloneWithXmlSerialization(ApiConnectInfo);
        // This chained assignment has a side effect: it sets both this item's DisplayName and the
        // connection's SharedConnectionName to Name.
        DisplayName = connection.SharedConnectionName = Name;

        var result = new ServerSharedRestConnectionInfo()
        {
            Connection = connection,
            Name = Name,
            IsAuthorizationApplied = isAuthorizationApplied
        };

        return result;
    }

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

    [ParameterContainer("ApiConnectInfo", 39)]
    public RestApiConnectInfo ApiConnectInfo { get; set; } = new RestApiConnectInfo();
    public BaseLayout Layout { get; set; } = new RecordLayout();

    private ParameterInfoBase GetInfoByName(ActionParameterInfo replaceInfo, string name)
    {
        var retVal = replaceInfo.ModifiedParameters.FirstOrDefault(x => x.Name == name);
        return retVal;
    }

    public bool SupportsTreeLayout => false;

    public BaseLayout GetLayout(string objectPath) => Layout;


    public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)
    {
        // The layout is renamed only when Name is non-empty, differs from the current layout name,
        // and the document is in safe mode.
        if (!string.IsNullOrEmpty(Name) && Layout.Name != Name && ISSafeMode(context))
            Layout.Name = Name;

        var parameters = ApiConnectInfo.Parameters;

        if (parameters != null && parameters.Count > 0)
        {
            foreach (RestParameterProperties parameter in ApiConnectInfo.Parameters)
            {
                // The build is additive. An existing field with the same name is not updated, and
                // fields whose parameter was removed stay. For example, parameters {id, page} over
                // a layout holding {id} add only page.
                if (!Layout.Fields.Contains(parameter.Name))
                    Layout.Fields.Add(new RecordField()
                    {
                        Name = parameter.Name,
                        DataType = parameter.DataType,
                        ParameterType = parameter.ParameterType,
                        DefaultValue = parameter.Value,
                    });
            }
        }
    }

    /// <summary>
    /// There is no await, so the task completes synchronously once BuildLayout returns.
    /// </summary>
    public async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode)
    {
        BuildLayout(context, mode);
    }

    public bool ISSafeMode(IFlowContext context) => context.DocumentContext.Document.SafeMode;

    public bool RefreshDependent() => false;
    public bool RefreshEnabled => true;
    public void RefreshItemDataLayout(IFlowContext context)
    {   
    }

    public FieldPropertyTypes[] SupportedFieldProperties => new FieldPropertyTypes[]
    {
        FieldPropertyTypes.Name,
        FieldPropertyTypes.RestParameterLocation,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.DefaultValue,
    };

    public IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes.ToArray();
    /// <summary>
    /// No building mode is advertised, and BuildLayout ignores its mode argument.
    /// </summary>
    public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;
    public bool IsDestination => false;
}
