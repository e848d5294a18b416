/*
 * Describes a shared LLM connection as a dataflow resource item that holds inference properties,
 * an API connection string and connection details. CreateSharedConnectionInfo turns the item into
 * a server-side shared LLM connection record that carries the item's name.
 */
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("SharedLLMConnection")]
public class DataflowItemDataSharedLLMConnection : DataflowItemDataBase, ILLMConnection, IHasCatalogArtifactType, ISharedSource, ICreatesServerSharedConnectionInfo, ISharedResource
{
    public DataflowItemDataSharedLLMConnection()
    {

    }

    public CatalogArtifactType ArtifactType => CatalogArtifactType.DataDestinationConnection;
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

    [ParameterContainer((int)DataflowInputParameterType.Custom)]
    public LLMInferenceProperties LLMProperties { get; set; } = new();
    public string ApiConnection { get; set; } = string.Empty;

    [ParameterContainer("LLMConnectInfo", order: (int)DataflowInputParameterType.Source)]
    public LLMConnectInfo LLMConnectInfo { get; set; } = new();
    public virtual ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.LLM;
    public ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied)
    {
        // Later steps work on the value returned by the clone call, so setting
        // SharedConnectionName changes that copy and not LLMConnectInfo itself.
        var connection = XmlConverter.CloneWithXmlSerialization(LLMConnectInfo);

        // This chained assignment also overwrites the item's DisplayName with Name each time it
        // runs.
        DisplayName = connection.SharedConnectionName = Name;
        return new ServerSharedLLMConnectionInfo()
        {
            Connection = connection,
            Name = Name,
            IsAuthorizationApplied = isAuthorizationApplied,
        };
    }
}
