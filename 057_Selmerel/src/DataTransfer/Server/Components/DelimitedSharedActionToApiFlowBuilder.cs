/*
 * Turns a shared delimited-file action into a generated REST CRUD API flow, using the base's
 * file-based endpoint description and a delimited CRUD flow generator. It returns a temporary
 * path, named after the source description, for the base to save the document to.
 */
using System.Net.NetworkInformation;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Components;

public class DelimitedSharedActionToApiFlowBuilder : SharedActionToApiFlowBuilderBase
{
    protected override string SourceDescription => "CatalogSourceDelimited";

    public DelimitedSharedActionToApiFlowBuilder(SharedAction sharedAction, ResourceCatalogArtifact artifact) : base(sharedAction, artifact)
    {
    }

    protected override string BuildApiDocument(out RDataflowDocument document)
    {
        // The cast throws InvalidCastException if the item data is not delimited-file data.
        var itemData = (DataflowItemDataSourceDelimited) _SharedAction.ItemData;
        var endpointInfo = CreateCrudEndpointInfo(itemData);
        var flowGenerator = new RestCrudFlowGeneratorDelimited(endpointInfo, itemData);
        // This builds the same kind of temp name that GetTempApiPath builds in the base: the
        // source description as prefix and the RDLX extension.
        var tempApiPath = TempFileManager.GetTempFileName(SourceDescription, FileType.RDLX.GetExtention());
        document = flowGenerator.GenerateDocument();
        return tempApiPath;
    }
}
