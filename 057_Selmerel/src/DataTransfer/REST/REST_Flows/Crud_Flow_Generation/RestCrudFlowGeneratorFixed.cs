/*
 * Builds a CRUD dataflow for a fixed-length file endpoint. CrudActionsGeneratorFixed adds the
 * actions from the endpoint info and the fixed source item, and CrudMapperFixed then adds the
 * maps. The document takes the file name without its extension and is flagged for automatic layout
 * when next loaded.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public class RestCrudFlowGeneratorFixed : RestCrudFlowGeneratorBase
    {
        private readonly FileEndpointCrudInfo _FileEndpointCrudInfo;
        private readonly DataflowItemDataSourceFixed _DataflowItemDataSourceFixed;

        public RestCrudFlowGeneratorFixed(FileEndpointCrudInfo fileEndpointCrudInfo,
            DataflowItemDataSourceFixed dataflowItemDataSourceFixed)
        {
            _FileEndpointCrudInfo = fileEndpointCrudInfo;
            _DataflowItemDataSourceFixed = dataflowItemDataSourceFixed;
        }

        public override RDataflowDocument GenerateDocument()
        {
            AddActions();
            AddMaps();
            // A null name result becomes an empty string.
            Document.Name = FilePath.GetFileNameWithoutExtension(_FileEndpointCrudInfo.FilePath?.Path) ?? "";
            Document.AutoLayoutOnNextLoad = true;
            return Document;
        }

        private void AddActions()
        {
            new CrudActionsGeneratorFixed(_FileEndpointCrudInfo, _DataflowItemDataSourceFixed).Run(Document);
        }

        private void AddMaps()
        {
            new CrudMapperFixed(_FileEndpointCrudInfo).Map(Document);
        }
    }
}
