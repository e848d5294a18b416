using System.Net.NetworkInformation;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Components;

/// <summary>
/// Builds a REST flow over a fixed-width file shared in the catalog.
/// </summary>
public class FixedSharedActionToApiFlowBuilder : SharedActionToApiFlowBuilderBase
{
    protected override string SourceDescription => "CatalogSourceFixed";

    public FixedSharedActionToApiFlowBuilder(SharedAction sharedAction, ResourceCatalogArtifact artifact) : base(sharedAction, artifact)
    {
    }

    protected override string BuildApiDocument(out RDataflowDocument document)
    {
        // The cast throws if the shared action holds a different source type.
        var itemData = (DataflowItemDataSourceFixed)_SharedAction.ItemData;
        var endpointInfo = CreateCrudEndpointInfo(itemData);
        var flowGenerator = new RestCrudFlowGeneratorFixed(endpointInfo, itemData);
        var tempApiPath = GetTempApiPath();
        document = flowGenerator.GenerateDocument();

        return tempApiPath;
    }
}
