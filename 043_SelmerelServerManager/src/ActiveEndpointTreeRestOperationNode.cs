/*
 * A tree node for one REST operation, captioned with its description and tooltipped with the
 * endpoint's full URL.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager;

public class ActiveEndpointTreeRestOperationNode : RestOperationNodeServerExplorerBase
{
    private readonly Endpoint _Endpoint;

    protected override ApiDeploymentNodeType GetNodeType() => ApiDeploymentNodeType.ActiveEndpoint;
    
    /// <summary>
    /// The base constructor picks the method icon from the endpoint.
    /// </summary>
    public ActiveEndpointTreeRestOperationNode(RestOperation restOperation) : base(ActiveEndpointTreeDecorateOperationNode.GetDescription(restOperation), restOperation.Endpoint)
    {
        _Endpoint = restOperation.Endpoint;
        ToolTip = _Endpoint.GetFullUrl();
        // Tag carries the source RestOperation on the node.
        Tag = restOperation;
    }

    /// <summary>
    /// Replaces the base version, which returns an empty string.
    /// </summary>
    public override string GetFullUrl()
    {
        return _Endpoint.GetFullUrl();
    }
}
