using System.Net.NetworkInformation;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Components;

/// <summary>
/// Builds a REST flow over an Excel file shared in the catalog.
/// </summary>
public class ExcelSharedActionToApiFlowBuilder: SharedActionToApiFlowBuilderBase
{
    protected override string SourceDescription => "CatalogSourceExcel";

    public ExcelSharedActionToApiFlowBuilder(SharedAction sharedAction, ResourceCatalogArtifact artifact) : base(sharedAction, artifact)
    {
    }

    protected override string BuildApiDocument(out RDataflowDocument document)
    {
        // The cast throws if the shared action holds a different source type.
        var itemData = (DataflowItemDataSourceExcel)_SharedAction.ItemData;

        var endpointInfo = CreateCrudEndpointInfo(itemData);
        var flowGenerator = new RestCrudFlowGeneratorExcel(endpointInfo, itemData);
        var tempApiPath = GetTempApiPath();
        document = flowGenerator.GenerateDocument();

        return tempApiPath;
    }
}
