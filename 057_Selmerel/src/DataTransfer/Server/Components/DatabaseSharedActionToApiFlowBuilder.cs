/*
 * Turns a shared database action into a generated REST CRUD API flow. The base Build method calls
 * BuildApiDocument, which reads the table schema through the database provider, describes a
 * paginated GetAll endpoint at the artifact's API path, and has a database CRUD flow generator
 * produce the document. It then returns a temporary file path for the base to save that document
 * to.
 */
using System.Net.NetworkInformation;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Components;

public class DatabaseSharedActionToApiFlowBuilder : SharedActionToApiFlowBuilderBase
{
    protected override string SourceDescription => "CatalogSourceDb";

    public DatabaseSharedActionToApiFlowBuilder(SharedAction sharedAction, ResourceCatalogArtifact artifact)
        : base(sharedAction, artifact)
    {
    }

    protected override string BuildApiDocument(out RDataflowDocument document)
    {
        // The cast throws InvalidCastException if the shared action does not carry database item
        // data.
        var itemData = (DataflowItemDataSourceDatabase)_SharedAction.ItemData;
        var endpointInfo = CreateCrudEndpointInfo(itemData);
        var flowGenerator = new RestCrudFlowGeneratorDatabase(endpointInfo);
        var tempApiPath = GetTempApiPath();
        document = flowGenerator.GenerateDocument();
        return tempApiPath;
    }

    private DbEndpointCrudInfo CreateCrudEndpointInfo(DataflowItemDataSourceDatabase itemData)
    {
        // Unlike file sources, whose columns come from a layout, the schema here is fetched live
        // from the database provider for the selected table.
        var table = itemData.DbInfo.GetProvider().GetTableSchema(itemData.TableInfo, itemData.DbInfo);
        // The endpoint lists all rows (GetAll) but is exposed as a POST with pagination turned on,
        // at the path derived from the artifact path.
        var endpointInfo = new DbEndpointCrudInfo()
        {
            TableInfo = itemData.TableInfo,
            Table = table,
            DbInfo = itemData.DbInfo,
            Crudtype = CrudOperationType.GetAll,
            Method = RestMethod.Post,
            Resource = BuildApiPath(),
            EnablePagination = true
        };
        return endpointInfo;
    }
}
