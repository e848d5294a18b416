/*
 * Flow resource item that holds an MCP connection's settings and exposes their access token as a
 * separate parameterized property reading and writing through McpConnectInfo. Its catalog artifact
 * type is fixed to SharedMcpConnection.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts.AI.MCP;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("SharedMcpConnection")]
public class DataflowItemDataSharedMcpConnection : DataflowItemDataBase, IHasMcpConnectInfo, IHasCatalogArtifactType
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

    public CatalogArtifactType ArtifactType => CatalogArtifactType.SharedMcpConnection;

    [Parameterize(18)]
    public string AccessToken
    {
        // Reads null if any link from McpConnectInfo down to the token value is missing.
        get => McpConnectInfo?.AuthenticationInfo?.Token?.AccessToken?.Value;
        set
        {
            if (McpConnectInfo?.AuthenticationInfo?.Token == null)
            {
                // When no token exists yet, a new token with a new access-token holder is created
                // so the value has somewhere to be stored.
                McpConnectInfo.AuthenticationInfo.Token = new() { AccessToken = new() };
            }
            McpConnectInfo.AuthenticationInfo.Token.AccessToken.Value = value;
        }
    }

    [ParameterContainer("McpConnectInfo", 13)]
    public McpConnectInfo McpConnectInfo { get; set; } = new();
}
